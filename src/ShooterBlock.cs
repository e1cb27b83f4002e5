using UnityEngine;

/// <summary>
/// Enemy block that roams toward the player or a spawn area, keeps away when close, and fires when
/// a target lies in the line of fire.
/// </summary>
public class ShooterBlock : BlockController
{
	private Vector3 targetPosition;
	public float ammoDropChance;
	private float randomTime;
	public float idleWaitTime;
	public LayerMask shootTargetMask;

	public override void On_Enable()
	{
		if(!m_gun)
		{
			m_gun = gameObject.GetComponent<GunManager>();
		}
	}

    //OnExitSpawn is called when the spawn state is about to be left
    public override void OnExitSpawn()
    {
        // With no spawners the target is the block's own position, so with no player it holds
        // still.
        if(EnemyManager.i.enemySpawners.Length > 0)
        {
			targetPosition = EnemyManager.i.enemySpawners[Random.Range(0, EnemyManager.i.enemySpawners.Length)].RandomPointInBounds();
        }
        else
        {
            targetPosition = transform.position;
        }
    }


	//OnEnter is called when a new state is entered
	#region IDLE
	public override void OnEnterIdle()
	{
		// The small random extra keeps enemies spawned together from acting in the same frame.
		randomTime = idleWaitTime + Random.Range(0f, 0.1f);
	}

    //OnUpdate is called as long as the state is active
    public override void OnUpdateIdle()
	{
		if(stateTimer > randomTime)
		{
			PlayerBlock p = GameMaster.i.player;
			Vector3 offset = Vector3.zero;
			float offsetMag = 0;

			// Get the offset from self to target
            if(p)
            {
                offset = p.blockGeo.position - blockGeo.position;
            }
            else
            {
				offset = targetPosition - blockGeo.position;
            }
            offset.y = 0;
            offsetMag = offset.magnitude;
            if(debugMode)
            {
                Debug.Log("target offset: " + offset);
                Debug.Log("target mag: " + offsetMag);
            }

            // Movement
            if(offsetMag >= (0.85f * transform.localScale.x))
            {
				// Within 6 units of the player the offset is flipped, so the block backs off and
				// keeps its distance.
				if(p && offsetMag <= 6)
				{
					offset *= -1;
				}
                if(Mathf.Abs(offset.x) > Mathf.Abs(offset.z))
                {
                    if(offset.x < 0)
                        wantedDirection = Direction.Left;
                    else
                        wantedDirection = Direction.Right;
                }
                else
                {
                    if(offset.z < 0)
                        wantedDirection = Direction.Back;
                    else
                        wantedDirection = Direction.Forward;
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

            // If the main axis is blocked, try the other axis of the same offset; if both are
            // blocked, stand still.
            if(!IsValidDirection(wantedDirection))
            {
                if(wantedDirection == Direction.Left || wantedDirection == Direction.Right)
                {
                    if(offset.z < 0)
                        wantedDirection = Direction.Back;
                    else
                        wantedDirection = Direction.Forward;
                }
                else
                {
                    if(offset.x < 0)
                        wantedDirection = Direction.Left;
                    else
                        wantedDirection = Direction.Right;
                }
            }
            if(!IsValidDirection(wantedDirection))
            {
                wantedDirection = Direction.None;
            }

            // Shooting
            bool shouldShoot = false;
            if(offsetMag <= 15f)
            {
				if(m_gun)
				{
					if(m_gun.currentGun)
					{
						foreach(Transform point in m_gun.currentGun.projectileSpawnPoints)
						{
							Vector3 tempUpDirection = point.TransformDirection(Vector3.up);
							Vector3 tempUp = Vector3.up;
							// A barrel near vertical takes its side from forward instead of up.
							Vector3 tempRight = Vector3.Cross(tempUpDirection, tempUp);
							if(Mathf.Abs(Vector3.Dot(tempUpDirection, tempUp)) >= 0.75f)
							{
								tempUp = Vector3.forward;
								tempRight = Vector3.Cross(tempUpDirection, tempUp);
							}
							// Three parallel rays, through the centre and offset to each side,
							// widen the line of fire.
							if(Physics.Raycast(blockGeo.position, tempUpDirection, 15, shootTargetMask))
							{
								shouldShoot = true;
								break;
							}
							else if(Physics.Raycast(blockGeo.position + tempRight, tempUpDirection, 15, shootTargetMask))
							{
								shouldShoot = true;
								break;
							}
							else if(Physics.Raycast(blockGeo.position - tempRight, tempUpDirection, 15, shootTargetMask))
							{
								shouldShoot = true;
								break;
							}
						}
					}
				}
            }
            // Enemies hold fire until the player has at least one kill, and refill 6 ammo when
            // empty so they never run dry.
            if(shouldShoot && fireTimer >= (1f/fireRate) && GameMaster.i.numberOfKills > 0)
            {
    			if(ammo == 0)
    			{
    				AddAmmo(6);
                }
                SwitchState(State.Shooting);
            }
			else if(wantedDirection != Direction.None)
			{
				SwitchState(State.Moving);
			}
		}
	}

	//OnExit is called when the state is about to be left
	public override void OnExitIdle(){}
	#endregion

	#region MOVING
	//OnEnter is called when a new state is entered
	public override void OnEnterMoving(){}

    //OnUpdate is called as long as the state is active
	public override void OnUpdateMoving(){}

	//OnExit is called when the state is about to be left
	public override void OnExitMoving(){}
	#endregion

	#region SHOOTING
	//OnEnter is called when a new state is entered
	public override void OnEnterShooting(){}

	//OnUpdate is called as long as the state is active
	public override void OnUpdateShooting(){}

	//OnExit is called when the state is about to be left
	public override void OnExitShooting(){}
	#endregion

	#region RECOILING
	//OnEnter is called when a new state is entered
	public override void OnEnterRecoiling(){}

	//OnUpdate is called as long as the state is active
	public override void OnUpdateRecoiling(){}

	//OnExit is called when the state is about to be left
	public override void OnExitRecoiling(){}
	#endregion

	#region JUMPING
	//OnEnter is called when a new state is entered
	public override void OnEnterJumping(){}

	//OnUpdate is called as long as the state is active
	public override void OnUpdateJumping(){}

	//OnExit is called when the state is about to be left
	public override void OnExitJumping(){}
	#endregion

	#region DEAD
	//OnEnter is called when a new state is entered
	public override void OnEnterDead(){}

	//OnUpdate is called as long as the state is active
	public override void OnUpdateDead(){}

	//OnExit is called when the state is about to be left
	public override void OnExitDead(){}
	#endregion

	#region OTHER FUNCTIONS
	#endregion

	#region COLLISIONS
	public override void TriggerEnter(Collider other)
	{
		string tempTag = other.tag;
		if(other.attachedRigidbody)
		{
			tempTag = other.attachedRigidbody.tag;
		}
		if(tempTag == "Projectile")
		{
			// Each projectile hit costs one health point; the block dies at zero or below.
			--health;
			if(health <= 0)
			{
				Kill();
			}
		}
	}
	#endregion
}
