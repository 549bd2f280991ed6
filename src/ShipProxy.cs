/*
 * Loads a ship prefab as a child while this object is active and drops it once the object has
 * stayed inactive for a while. OnEnable schedules loadShip after loadDelay and OnDisable schedules
 * unloadShip after unloadDelay; pendingRoutine holds the one scheduled coroutine, and
 * cancelPendingRoutine stops it before another starts. state moves from NotLoad to Loading to
 * Loaded and back, and the loading icon shown in OnEnable is hidden on each exit from loadShip and
 * on cancel.
 */
using UnityEngine;
using System.Collections;

public class ShipProxy : MonoBehaviour {
	public bool loadDependencies;
	
	public float loadDelay = 0.5f;
	public float unloadDelay = 3.0f;

	public enum State {
		NotLoad,
        Loading,
		Loaded
	}
	
	public State state;
	
	public bool isLoading{
		get{
			return (State.Loading == state);
		}
	}
	
	/// <summary>
	/// Reuses a proxy already on obj or adds one, then sets the data that loadShip reads once its
	/// delay ends.
	/// </summary>
	public static ShipProxy Get(GameObject obj, ShipData data) {
		ShipProxy proxy = Util.getOrAddComponent<ShipProxy>(obj);
		proxy.shipData = data;
		return proxy;
	}
	
	#region MonoBehaviour methods
	
	void OnDestroy() {
		destroyed = true;
		cancelPendingRoutine();
	}
	
	void OnEnable() {
		cancelPendingRoutine();
		if (State.Loaded != state) {
			state = State.NotLoad;
            LoadingTransition.ShowLoadingIcon( true , false );
			pendingRoutine = App.startCancelableCoroutine( loadShip() );
		}
	}
	
	void OnDisable() {
		cancelPendingRoutine();
		// Nothing is scheduled while the object is still active in the hierarchy or nothing is
		// loaded; a load still in flight is only reset to NotLoad.
		if (gameObject.activeInHierarchy || State.NotLoad == state) {
			return;
		}
		if (State.Loaded == state) {
			pendingRoutine = App.startCancelableCoroutine( unloadShip() );
		} else {
			state = State.NotLoad;
		}
	}
	
	#endregion
	#region Private
	
	private void cancelPendingRoutine() {
		if (pendingRoutine != null) {
			if (State.Loaded != state) {
				LoadingTransition.ShowLoadingIcon( false , false );
			}
			pendingRoutine.cancel();
			pendingRoutine = null;
		}
	}
	
	private IEnumerator loadShip() {
        
        yield return new WaitForSeconds(loadDelay);
        
		// Conditions are rechecked after the delay, since state, data or ship may have changed
		// while waiting.
		bool valid = State.NotLoad == state
					 && null != shipData
					 && !string.IsNullOrEmpty(shipData.ShipInstanceName)
					 && null == ship ;
			
		if (!valid) {
			pendingRoutine = null;
			LoadingTransition.ShowLoadingIcon( false , false );
			yield break;
		}
		
		state = State.Loading;
		
		GameObject shipPrefab = null;
		bool loaded = false;
		AssetLoader.loadShip(shipData.ShipInstanceName, loadDependencies, delegate(GameObject prefab) {
			shipPrefab = prefab;
			loaded = true;
		});
		
		while (!loaded) {
			yield return null;
		}
		
		if (loadDependencies) {
			AssetManager.unloadBundles();
		}
		
		valid = true;
		// During the asynchronous load the object may have been destroyed, the load cancelled, or
		// another ship created; each case skips instantiation.
		if (! gameObject || State.Loading != state || null != ship) {
			valid = false;
		} else if (null == shipPrefab) {
			Util.LogError("Can't load ship instance : " + shipData.ShipInstanceName);
			valid = false;
		}
		
		if (!valid) {
			state = State.NotLoad;
			pendingRoutine = null;
			LoadingTransition.ShowLoadingIcon( false , false );
			yield break;
		}
		
		state = State.Loaded;
		ship = Instantiate(shipPrefab) as GameObject;
		Transform t = ship.transform;
		t.parent = this.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		// The first child is moved to x = 0 so the ship is centred horizontally on the proxy.
		Transform childTra = ship.transform.GetChild(0);
		if (childTra != null)
		{
			Vector3 newPos = childTra.transform.localPosition;
			newPos.x = 0;
			childTra.transform.localPosition = newPos;
		}

		Util.getOrAddComponent<SortingLayerInheritance>(ship);
		
		pendingRoutine = null;
        
        LoadingTransition.ShowLoadingIcon( false , false );
	}
	
	private IEnumerator unloadShip () {
		yield return new WaitForSeconds(unloadDelay);
		
		if (destroyed)
		{
			pendingRoutine = null;
			yield break;
		}
		
		// Unloads only if the object is still inactive and loaded; either way state returns to
		// NotLoad.
		if ( gameObject && !gameObject.activeInHierarchy && state == State.Loaded ) {
			if (null != ship) {
				DestroyImmediate(ship);
				ship = null;
			}
			
			AssetManager.unloadAsset(AssetLoader.getShipPath(shipData.ShipInstanceName));
		}
		
		state = State.NotLoad;
		pendingRoutine = null;
	}
	
	private ShipData shipData;
	private GameObject ship;
	
	private CancelableCoroutine pendingRoutine;
	private bool destroyed;
	
	#endregion
}
