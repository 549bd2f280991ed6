/*
 * A clickable treasure chest on a grid cell. SetData copies the cell and kind from a
 * TreasureSpawn, and the kind picks the animator controller; a click sets Open, which plays the
 * Open animation and raises OnOpen with kind, row and column unless the spawn's ItemID is -1.
 * ShowGetItem then shows the item icon rising and fading, with an effect matching the kind.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

public class Treasure : MonoBehaviour 
{
	public int Row , Col;			//在第幾格
	public int Weight ;				//給 coin ,item
	public SpriteRenderer spriteRender;
	public UITexture ItemIcon;
	public AudioClip GetItemSoundEffect ;
	public RuntimeAnimatorController NormalAniController;
	public RuntimeAnimatorController RareAniController;
	
	public Action<TreasureKind, int, int> OnOpen;
	
	TreasureKind treasureKind;
	Animator animator;
	bool open;
	TreasureSpawn treasureSpawn;
	
	TreasureKind Kind
	{
		get
		{
			return treasureKind;
		}
		set
		{
			// Needs the Animator fetched in Awake; any kind other than Rare gets the normal
			// controller.
			treasureKind = value;
			if( treasureKind == TreasureKind.Rare )
			{
				animator.runtimeAnimatorController = RareAniController;
			}
			else
			{
				animator.runtimeAnimatorController = NormalAniController;
			}
			
		}
	}
	
	void Awake()
	{
		UIEventListener.Get( this.gameObject ).onClick += OnOpenTreasure;
		spriteRender = GetComponent<SpriteRenderer>();
		animator = GetComponent<Animator>();
		
	}
	
	void Start () {
	
	}
	void OnOpenTreasure(GameObject g)
	{
		Open = true;
	}
	
	public bool Open
	{
		get
		{
			return open;
		}
		set
		{
			open = value;
			if( open )
			{
				animator.Play( "Open");
				// SetData must have run first, since treasureSpawn is read here; setting Open to
				// true again replays the animation and raises OnOpen again.
				if( treasureSpawn.ItemID != -1 ) 
				{
					if( OnOpen != null  )
					{
						OnOpen( Kind , Row , Col );	
					}
				}
			}
		}
	}
	
	void ShowEffect( )
	{
		GameObject effectGO = null ;
		if( Kind == TreasureKind.Rare )
		{
			effectGO = EffectManager.CreateEffect( EffectManager.fX_Overstar_map_02Name, this.gameObject );		//引進特效		
		}
		else if ( Kind == TreasureKind.Regular ) 
		{
			effectGO = EffectManager.CreateEffect( EffectManager.fX_Overstar_map_01Name, this.gameObject );		//引進特效	
		}
		
		if( effectGO ) 
		{
			ParticleSystem[] particles = effectGO.GetComponentsInChildren<ParticleSystem>();
			foreach( ParticleSystem ps in particles )
			{
				// Each particle system's start size is multiplied by 360, and its local x and y
				// offsets are halved.
				ps.startSize *= 360 ;
				Vector3 PS_LC = ps.gameObject.transform.localPosition ;
				ps.gameObject.transform.localPosition = new Vector3( PS_LC.x * 0.5f , PS_LC.y * 0.5f , PS_LC.z );
			}
			// The effect is destroyed after the duration of the ParticleSystem on its root object.
			Destroy( effectGO , effectGO.GetComponent<ParticleSystem>().duration );
		}
		
	}
	public void ShowGetItem()
	{
		//ShowItem
		
		ResourceMgr.SetIconTexture( ResourceMgr.IconKind.IK_PROP , treasureSpawn.ItemID , ItemIcon );
		// The icon fades to alpha 0 while HOTween raises it by 100 over the same 1.5 s.
		TweenAlpha.Begin(ItemIcon.gameObject , 1.5f ,0.0f ); 
		
		Vector3 p = ItemIcon.transform.localPosition;
		
		TweenParms tweenParms = new TweenParms();
        tweenParms.Prop("localPosition", new Vector3(p.x, p.y + 100, p.z));
		HOTween.To( ItemIcon.transform , 1.5f , tweenParms );

		
		//Spawn Effect.
		ShowEffect();
	}
	
	public void SetData( TreasureSpawn spwan )
	{
		treasureSpawn = spwan ; 
		// The spawn position's x and y are truncated to row and column.
		Row = (int)spwan.position.x ;
		Col = (int)spwan.position.y ;
		Kind = spwan.Kind;				//直接設定 
	}
}
