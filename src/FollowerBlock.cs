using UnityEngine;

/// <summary>Class that represents the behavior for a follower block.</summary>
public class FollowerBlock : BlockController
{
	/// <summary>A random point in a spawn area that the block moves towards.</summary>
	private Vector3 targetPosition;

	/// <summary>The amount of ammo to drop when killed.</summary>
	public float ammoDropChance;

	/// <summary>The amount of time the block will idle before moving towards the player.</summary>
	public float idleWaitTime;
	private float randomTime;

	/// <summary>Called when state exits spawn.</summary>
	public override void OnExitSpawn()
	{
		// With no spawners the target is the current position, so the block stays in place until a
		// kill switches it to chasing.
		if(EnemyManager.i.enemySpawners.Length > 0)
		{
			targetPosition = EnemyManager.i.enemySpawners[Random.Range(0, EnemyManager.i.enemySpawners.Length)].RandomPointInBounds();
		}
		else
		{
			targetPosition = transform.position;
		}
	}

	/// <summary>Called when state enters idle.</summary>
	public override void OnEnterIdle()
	{
		// A small random extra wait keeps several followers from all moving on the same frame.
		randomTime = idleWaitTime + Random.Range(0.0f, 0.1f);
	}

	/// <summary>Called when state updates idle.</summary>
	public override void OnUpdateIdle()
	{
		if(stateTimer <= randomTime) { return; }
		PlayerBlock player = GameMaster.i.player;
		Vector3 offset = Vector3.zero;
		float mag = 0.0f;
		// Once any kill is scored followers chase the player, otherwise they roam toward a random
		// point in a spawn area.
		if(player && GameMaster.i.numberOfKills > 0)
		{
			offset = player.blockGeo.position - blockGeo.position;
		}
		else
		{
			offset = targetPosition - blockGeo.position;
		}
		offset.y = 0.0f;
		mag = offset.magnitude;
		if(debugMode) { Debug.Log("target offset: " + offset); }
		if(debugMode) { Debug.Log("target mag: " + mag); }
		// Within 0.85 of a block width the target counts as reached and a new roam point is
		// chosen; the block then stays idle this frame.
		if(mag >= 0.85f * transform.localScale.x)
		{
			// Moves along the larger axis of the offset first, so paths are L-shaped across the
			// grid.
			if(Mathf.Abs(offset.x) > Mathf.Abs(offset.z))
			{
				if(offset.x < 0.0f) { wantedDirection = Direction.Left; }
				else { wantedDirection = Direction.Right; }
			}
			else
			{
				if(offset.z < 0.0f) { wantedDirection = Direction.Back; }
				else { wantedDirection = Direction.Forward; }
			}
		}
		else
		{
			wantedDirection = Direction.None;
			if(EnemyManager.i.enemySpawners.Length > 0)
			{
				targetPosition = EnemyManager.i.enemySpawners[Random.Range(0, EnemyManager.i.enemySpawners.Length)].RandomPointInBounds();
			}
			else
			{
				targetPosition = transform.position;
			}
		}
		// If the main axis is blocked, the other axis is tried; if both are blocked the follower
		// stays idle and retries next frame.
		if(!IsValidDirection(wantedDirection)) 
		{ 
			if(wantedDirection == Direction.Left || wantedDirection == Direction.Right) 
			{ 
				if(offset.z < 0.0f) { wantedDirection = Direction.Back; }
				else { wantedDirection = Direction.Forward; }
			}
			else
			{
				if(offset.x < 0.0f) { wantedDirection = Direction.Left; }
				else { wantedDirection = Direction.Right; }
			}
		}
		if(!IsValidDirection(wantedDirection)) 
		{
			wantedDirection = Direction.None;
		}
		if(wantedDirection != Direction.None) { wantedState = State.Moving; }
	}

	/// <summary>Called when state exits idle.</summary>
	public override void OnExitIdle()
	{}

	/// <summary>Called when state enters moving.</summary>
	public override void OnEnterMoving()
	{}

	/// <summary>Called when state updates moving.</summary>
	public override void OnUpdateMoving()
	{}

	/// <summary>Called when state exits moving.</summary>
	public override void OnExitMoving()
	{}

	/// <summary>Called when state enters shooting.</summary>
	public override void OnEnterShooting()
	{}

	/// <summary>Called when state updates shooting.</summary>
	public override void OnUpdateShooting()
	{}

	/// <summary>Called when state exits shooting.</summary>
	public override void OnExitShooting()
	{}

	/// <summary>Called when state enters recoiling.</summary>
	public override void OnEnterRecoiling()
	{}

	/// <summary>Called when state updates recoiling.</summary>
	public override void OnUpdateRecoiling()
	{}

	/// <summary>Called when state exits recoiling.</summary>
	public override void OnExitRecoiling()
	{}

	/// <summary>Called when state enters jumping.</summary>
	public override void OnEnterJumping()
	{}

	/// <summary>Called when state updates jumping.</summary>
	public override void OnUpdateJumping()
	{}

	/// <summary>Called when state exits jumping.</summary>
	public override void OnExitJumping()
	{}

	/// <summary>Called when state enters dead.</summary>
	public override void OnEnterDead()
	{}

	/// <summary>Called when state updates dead.</summary>
	public override void OnUpdateDead()
	{}

	/// <summary>Called when state exits dead.</summary>
	public override void OnExitDead()
	{}

	/// <summary>Called when trigger collider enters.</summary>
	/// <param name="other">The rigidbody/collider that enters this collider.</param>
	public override void TriggerEnter(Collider other)
	{
		string tag = other.tag;
		// The rigidbody's tag takes precedence, so projectiles with child colliders still count.
		if(other.attachedRigidbody) { tag = other.attachedRigidbody.tag; }
		if(tag == "Projectile")
		{
			// Each projectile hit removes one health; Kill may be reached again while already dead
			// if more hits land before the next Update.
			health -= 1;
			if(health <= 0)
			{
				Kill();
			}
		}
	}
}
