/*
 * Shows a sound-word sprite that flies to a spot, shakes and removes itself. loadSoundWords queues
 * loads for kinds 1 to 8 so that SetAndMove can later take the sprite from the cache.
 */
using UnityEngine;
using Holoville.HOTween;

public class SoundWordEffect : MonoBehaviour
{
	public SpriteRenderer mySpriteRenderer;
	
	public static readonly int minKindNo = 1;
	public static readonly int maxKindNo = 8;
	
	public static void loadSoundWords(CallbackGroup group) {
		for (int i = minKindNo; i <= maxKindNo; i ++) {
			// A load counts as successful when the returned Sprite is a live Unity object.
			group.add<int, Sprite>(AssetLoader.loadSoundWords, i, sprite => (bool)sprite);
		}
	}
	
	public void SetAndMove(int kindNO, Vector3 targetPos, bool isFinal)
	{
		mySpriteRenderer.sprite = AssetLoader.getCachedSoundWords(kindNO);
		// A final word shakes in place and is destroyed 0.6 s after the shake; others tween for
		// 0.3 s to targetPos, then shake with a 0.3 s destroy delay passed through OnComplete.
		if (isFinal)
		{
			DoShakeAndDestroy(0.6f);
		}
		else
		{
			MoveToTarget(targetPos);
		}
	}

	private void MoveToTarget(Vector3 targetPos)
	{
		TweenParms parms = new TweenParms();
		parms.Prop("localPosition", targetPos);
		parms.Ease(EaseType.EaseInOutBack);
		parms.OnComplete(ShakeAndDestroy, 0.3f);
		HOTween.To(this.transform, 0.3f, parms);
	}
	
	private void ShakeAndDestroy(TweenEvent tweenEvent)
	{
		float destroyDelay = (float)tweenEvent.parms[0];
		DoShakeAndDestroy(destroyDelay);
	}
	
	private void DoShakeAndDestroy(float destroyDelay)
	{
		Vector3 position = this.transform.localPosition;
		position.y += 20.0f;
		
		TweenParms parms = new TweenParms();
		parms.Prop("localPosition", position);
		parms.OnComplete(()=>{ GameObject.Destroy(gameObject, destroyDelay); });
		HOTween.Shake(gameObject.transform, 0.3f, parms, 0.1f, 0.12f);
	}
}
