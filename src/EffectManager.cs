/*
 * Spawns visual effects from cached prefabs under a parent object. Named prefabs come from
 * AssetLoader.getCachedEffect, and the name-based creators log a warning and return early when a
 * prefab is missing. A position is taken from the prefab's own offset or from a center object plus
 * a shift from the static tables. Every spawn then goes through CreateEffectAtPosition, which
 * instantiates, parents and copies the prefab's transform. The specialised creators finally hand
 * the new object to its controller component.
 */
using UnityEngine;

public class EffectManager
{
	// effect resource names
	public static readonly string shadowEffectName = "Shadow";
	public static readonly string jumpRewardEffectName = "JumpReward";
	public static readonly string hitMsgEffectName = "HitMsgEffect";
	public static readonly string gotEffectMsgEffectName = "GotEffectMsg";
    public static readonly string soundWordEffectName = "S3_Hurt_SoundWord_01_Scale";
	public static readonly string lastHitSoundWordEffectName = "S3_Hurt_SoundWord_01";

    public static readonly string fxOverStar01EffectName = "FX_Overstar_01";
    public static readonly string fxOverStar02EffectName = "FX_Overstar_02";

    public static readonly string  fxReward01EffectName = "FX_Reward_01";
    public static readonly string fX_Overstar_map_01Name = "FX_Overstar_map_01";
    public static readonly string fX_Overstar_map_02Name = "FX_Overstar_map_02";

    public static readonly string SHOW_WIN_EFFECT_NAME               = "BattleWin";
    public static readonly string SHOW_BOSS_EFFECT_NAME              = "FX_Bosstage_01";

	// 1 2 3 offset
	private static Vector3[] hitEffectPos = new Vector3[] 
		{
			new Vector3(-30.0f, 0.0f, 0.0f),
			new Vector3( 0.0f, 0.0f, 0.0f),
			new Vector3( 30.0f, 0.0f, 0.0f)
		};

	/// <summary>
	/// Two groups of three offsets: group 0 sits at negative x and group 1 at positive x. Callers
	/// index it as a random 0 to 2 plus 3 times posGroup, so posGroup must be 0 or 1.
	/// </summary>
	private static Vector3[] soundWordsPos = new Vector3[] 
		{
			new Vector3(-50.0f, 150.0f, -1.2f),
			new Vector3(-100.0f, 100.0f, -1.2f),
			new Vector3(-50.0f, 13.4f, -1.2f),
			new Vector3(50.0f, 150.0f, -1.2f),
			new Vector3(100.0f, 100.0f, -1.2f),
			new Vector3(50.0f, 13.4f, -1.2f)
		};

	private static Vector3 soundWordFinalHitPos = new Vector3(0.0f, 150.0f, -1.2f);
	/// <summary>
	/// Start point for sound words that are not final hits; final hits start and end at
	/// soundWordFinalHitPos.
	/// </summary>
	private static Vector3 soundWordBeginPos = new Vector3(0.0f, 100.0f, -1.2f);

	// HitMessage direction
	private static Vector3[] hitMsgEffectPos = new Vector3[] 
		{
			new Vector3(-30.0f, 230.0f, -1.5f),
			new Vector3( 0.0f, 230.0f, -1.5f),
			new Vector3( 30.0f, 230.0f, -1.5f),
			new Vector3(-30.0f, 180.0f, -1.5f),
			new Vector3( 0.0f, 180.0f, -1.5f),
			new Vector3( 30.0f, 180.0f, -1.5f),
			new Vector3(-30.0f, 150.0f, -1.5f),
			new Vector3( 0.0f, 150.0f, -1.5f),
			new Vector3( 30.0f, 150.0f, -1.5f)
		};
	private static Vector3 gotMsgEffectPos = new Vector3(0.0f, 150.0f, -1.2f);

	/// <summary>
	/// The completion callback is set before the type switch. A type outside the three cases leaves
	/// the instance spawned with no Show call.
	/// </summary>
	public static void CreateJumpRewardEffect(BattlePlayCommonDefine.eJumpRewardType type, 
	                                          GameObject parent, Vector3 sourcePos, Vector3 targetPos,
	                                          System.Action onEffectMoveCompleted, float delayTime)
	{
		GameObject newGO = CreateEffect(jumpRewardEffectName, parent);
		if (null == newGO)
		{
			return;
		}
		JumpRewardController controller = newGO.GetComponent<JumpRewardController>();
		controller.OnJumpRewardMoveCompleted = onEffectMoveCompleted;
		switch (type)
		{
		case BattlePlayCommonDefine.eJumpRewardType.JRT_MONEY:
			controller.ShowMoney(sourcePos, targetPos, delayTime);
			break;
		case BattlePlayCommonDefine.eJumpRewardType.JRT_EXP:
			controller.ShowExp(sourcePos, targetPos, delayTime);
			break;
        case BattlePlayCommonDefine.eJumpRewardType.JRT_CARD:
            controller.ShowCard(sourcePos, targetPos, delayTime);
            break;
		}
	}
	public static void CreateHitEffect(GameObject prefab, GameObject parent, int pos)
	{
		if (prefab == null)
		{
			Util.LogWarning("no effect prefab -> HitEffect");
			return;
		}
		// Keeps the prefab's own local position and shifts only x by the slot offset. Pos 0 moves
		// it 30 units left and pos 2 moves it 30 units right; pos must be 0 to 2.
		Vector3 targetPos = prefab.transform.localPosition;
		targetPos.x += hitEffectPos[pos].x;
		CreateEffectAtPosition(prefab, parent, targetPos);
	}

	public static void CreateSoundWordEffect(int kindNO, GameObject parent, GameObject center, int posGroup, bool isFinalHit)
	{
		GameObject effect = null;
		GameObject newGO = null;
		Vector3 finalPos = Vector3.zero;
		Vector3 beginPos = Vector3.zero;

		// A final hit uses soundWordEffectName at a fixed spot; other hits use
		// lastHitSoundWordEffectName with a random offset from the chosen group.
		if (isFinalHit)
		{
			effect = AssetLoader.getCachedEffect(soundWordEffectName);
			if (null == effect)
			{
				Util.LogWarning("no effect prefab " + soundWordEffectName);
				return;
			}
			
			finalPos = soundWordFinalHitPos;
			beginPos = soundWordFinalHitPos;
		}
		else
		{
			effect = AssetLoader.getCachedEffect(lastHitSoundWordEffectName);
			if (null == effect)
			{
				Util.LogWarning("no effect prefab " + lastHitSoundWordEffectName);
				return;
			}
			int num = UnityEngine.Random.Range(0, 3) + 3 * posGroup;
			finalPos = soundWordsPos[num];
			beginPos = soundWordBeginPos;
		}
		
		
		// The end point adds the center's local x and y but the prefab's own z. With center
		// (200,50) and offset (100,100,-1.2), it ends at (300,150) with z equal to -1.2 plus the
		// prefab's z. The start point is offset from the center's full position.
		finalPos.x += center.transform.localPosition.x;
		finalPos.y += center.transform.localPosition.y;
		finalPos.z += effect.transform.localPosition.z;

		newGO = CreateEffectShiftPosition(effect, parent, center, beginPos);
		
		SoundWordEffect controller = newGO.GetComponent<SoundWordEffect>();
		controller.SetAndMove(kindNO, finalPos, isFinalHit);

	}

	public static GameObject CreateHitMsgEffect(GameObject parent, GameObject center, int posGroup = -1)
	{
		GameObject effect = AssetLoader.getCachedEffect(hitMsgEffectName);
		if (null == effect)
		{
			Util.LogWarning("no effect prefab " + hitMsgEffectName);
			return null;
		}
		int pos = 0;
		// Rows of three run from y 230 down to y 150, so posGroup 1 picks index 3 to 5 on the 180
		// row. A posGroup of -1 picks any of the nine offsets.
		if (posGroup != -1)
		{
			pos = UnityEngine.Random.Range(0, 3) + 3 * posGroup;
		}
		else
		{
			pos = UnityEngine.Random.Range(0, 9);
		}
		return CreateEffectShiftPosition(effect, parent, center, hitMsgEffectPos[pos]);
	}

	public static void CreateGotEffectMsgEffect(GameObject parent, GameObject center, string msg, int idx)
	{
		GameObject effect = AssetLoader.getCachedEffect(gotEffectMsgEffectName);
		if (null == effect)
		{
			Util.LogWarning("no effect prefab " + gotEffectMsgEffectName);
			return;
		}
		GameObject newGO = CreateEffectShiftPosition(effect, parent, center, gotMsgEffectPos);
		if (null == newGO)
		{
			Util.LogWarning("Can't create effect = " + gotEffectMsgEffectName);
			return;
		}
		
		GotEffectMsgController controller = newGO.GetComponent<GotEffectMsgController>();
		if (null != controller)
		{
			// The second ShowMsg argument grows by 0.5 per index, so idx 3 passes 1.5.
			controller.ShowMsg(msg, idx * 0.5f);
		}
	}

	public static GameObject CreateEffect(string name, GameObject parent)
	{
		GameObject effect = AssetLoader.getCachedEffect(name);
		if (null == effect)
		{
			Util.LogWarning("no effect prefab " + name);
			return null;
		}
		
		return CreateEffect(effect, parent);
	}

	public static GameObject CreateEffect(GameObject prefabObj, GameObject parent)
	{
		// Uses the prefab's own local position. A null prefab falls back to Vector3.zero only to
		// reach CreateEffectAtPosition, which then returns null.
		return CreateEffectAtPosition(prefabObj, parent, prefabObj ? prefabObj.transform.localPosition : Vector3.zero);
	}

	public static GameObject CreateEffectShiftPosition(string name, GameObject parent, GameObject centerTarget, Vector3 shiftPos, bool flip = false)
	{
		GameObject effect = AssetLoader.getCachedEffect(name);
		if (null == effect)
		{
			Util.LogWarning("no effect prefab " + name);
			return null;
		}
		return CreateEffectShiftPosition(effect, parent, centerTarget, shiftPos, flip);
	}
	public static GameObject CreateEffectShiftPosition(GameObject prefabObj, GameObject parent, GameObject centerTarget, Vector3 shiftPos, bool flip = false)
	{
		// Adds the shift to the center's local position component-wise, and the result becomes the
		// new object's local position under parent.
		Vector3 targetPos = centerTarget.transform.localPosition;
		targetPos.x += shiftPos.x;
		targetPos.y += shiftPos.y;
		targetPos.z += shiftPos.z;
		
		return CreateEffectAtPosition(prefabObj, parent, targetPos, flip);
	}

	public static GameObject CreateEffectAtPosition(GameObject prefabObj, GameObject parent, Vector3 targetPos, bool flip = false)
	{
		// A missing prefab or parent yields null without instantiating anything.
		if (null == prefabObj || null == parent)
		{
			return null;
		}
		
		GameObject newObj = (GameObject)GameObject.Instantiate(prefabObj);
		Transform newObjXform = newObj.transform;
		Transform prefabObjXform = prefabObj.transform;
		
		// Parenting comes before setting localPosition because assigning transform.parent keeps
		// the world position. The local values written next then apply relative to the new parent.
		newObjXform.parent = parent.transform;
		
		newObjXform.localPosition = targetPos;
		newObjXform.localRotation = prefabObjXform.localRotation;

		// Flip mirrors the effect horizontally by negating the prefab's x scale; otherwise the
		// prefab's scale is copied as is.
		if (true == flip)
		{
			Vector3 scale = prefabObjXform.localScale;
			scale.x = -scale.x;
			newObjXform.localScale = scale;
		}
		else
		{
			newObjXform.localScale = prefabObjXform.localScale;
		}
		
		// Copies only the root object's layer; child objects keep the layers they were
		// instantiated with.
		newObj.layer = prefabObj.layer;

		return newObj;
	}

}
