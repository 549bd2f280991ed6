/*
 * Moves this object toward a master object each physics step, one axis at a time, so it keeps a
 * loose distance from it. Following starts when the master is far and stops when it is close, with
 * the state kept in between. Facing and the actual move are handed to a MapPlayPlayer on the same
 * object, which Awake fetches.
 */
using UnityEngine;

public class FollowerController : MonoBehaviour
{
	public float startFollowDistance = 50.0f;	// Protagonist與跟隨者可以在這範圍內開始跟隨
	public float endFollowDistance = 20.0f;		// Protagonist與跟隨者距離少於這範圍內就停止跟隨

	public float moveSpeed = 1000f;

	public GameObject myMaster;					// 我跟隨的對象

	/// <summary>
	/// Squared once in Start, so FixedUpdate can compare against sqrMagnitude without a square
	/// root; changing the public distances after Start has no effect.
	/// </summary>
	private float _fStartFollowDisSqr = 0.0f;	// 自 startFollowDistance 算出來
	private float _fEndFollowDisSqr = 0.0f;		// 自 endFollowDistance 算出來

	private bool bFaceRight = true;				// 原本方向面右

	private bool _bStartFollowing = false;

	private MapPlayPlayer myMapPlayPlayer;

	void Start () {
		_fStartFollowDisSqr = startFollowDistance * startFollowDistance;
		_fEndFollowDisSqr = endFollowDistance * endFollowDistance;
	}

	void Awake()
	{
		myMapPlayPlayer = GetComponent< MapPlayPlayer >();
	}

	void Flip()
	{
		myMapPlayPlayer.Flip();
	}

	void Update () {
	}

	/// <summary>
	/// Passing null also disables the component, so FixedUpdate stops until a master is attached
	/// again.
	/// </summary>
	public void AttachMaster(GameObject master)
	{
		myMaster = master;

		if( master != null )
		{
			enabled = true;
		}
		else
		{
			enabled = false;
		}
	}

	void FixedUpdate () {
		if( myMaster == null )
			return;

		Vector3 currPos = transform.localPosition;
		Vector3 masterPos = myMaster.transform.localPosition;
		Vector3 c = masterPos - currPos;
		Vector3 newPos = currPos;

		float fMove = moveSpeed * Time.fixedDeltaTime;

		float disSqr = c.sqrMagnitude;

		// Between the two distances the previous state is kept: with the defaults 20 and 50, a
		// follower at distance 30 keeps moving if it was already following and otherwise stays
		// still.
		if( disSqr <= _fEndFollowDisSqr )
		{
			// 距離太近
			_bStartFollowing = false;
		}
		else if( disSqr >= _fStartFollowDisSqr )
		{
			// 啟動跟隨
			_bStartFollowing = true;
		}

		if(_bStartFollowing)
		{
			// Only the axis with the larger gap moves, by moveSpeed times the fixed step, so paths
			// are L-shaped; an equal gap on both axes moves vertically.
			if( Mathf.Abs( c.x ) > Mathf.Abs( c.y ) )
			{
				// 水平方向移動
				if( c.x > 0 )
				{
					newPos.x += fMove;
				}
				else
				{
					newPos.x -= fMove;
				}

			}
			else
			{
				// 垂直方向移動
				if( c.y > 0 )
				{
					newPos.y += fMove;
				}
				else
				{
					newPos.y -= fMove;
				}
			}

			// bFaceRight records the facing set by the last Flip, so the sprite flips only when
			// the direction changes; c.x of 0 leaves facing as is.
			if( c.x > 0 && !bFaceRight )
			{
				// 翻向右
				Flip();
				bFaceRight = true;
			}
			else if( c.x < 0 && bFaceRight )
			{
				// 翻向左
				Flip();
				bFaceRight = false;
			}

			// 移動
			myMapPlayPlayer.MoveTo( newPos.x, newPos.y );

		}

	}
}
