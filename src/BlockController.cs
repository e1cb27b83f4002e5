using UnityEngine;

/// <summary>Base class for all blocks in the game.</summary>
public class BlockController : MonoBehaviour 
{
	/// <summary>Toggles debug mode.</summary>
	public bool debugMode;

	/// <summary>Represents all of the block's possible directions.</summary>
	public enum Direction
	{
		None = 0,
		Forward,
		Back,
		Left,
		Right,
		Up,
		Down,
	};

	/// <summary>How the block is currently trying to move.</summary>
	public enum MoveType
	{
		Rotate	= 0,
		Jump,
	};

	/// <summary>Represents all of the block's possible states.</summary>
	public enum State
	{ 
		Null = 0, 	Spawn, 
		Idle, 		Moving, 	Shooting, 
		Recoiling, 	Jumping, 	Dead, 
	};

	/// <summary>Current state the block is in.</summary>
	public State state;

	/// <summary>Type of gun to equip this block with.</summary>
	public Gun.Type gunType;

	/// <summary>Block's connection to the variating gun types.</summary>
	protected GunManager m_gun;

	/// <summary>Sets how fast the block moves around.</summary>
	public float moveSpeed;

	/// <summary>Holds onto the start moveSpeed value.</summary>
	protected float startMoveSpeed;

	/// <summary>Sets the block's ease type when it's moving around.</summary>
	public Tweaser.EaseType walkEaseType;

	/// <summary>Sets how fast the block recoils from shooting.</summary>
	public float recoilSpeed;

	/// <summary>Sets how far the block gets knocked back from shooting.</summary>
	public float recoilDistance;
	private float startRecoilSpeed;
	private float startRecoilDistance;

	/// <summary>Enables or disables the ability for the block to jump.</summary>
	public bool canJump;

	/// <summary>Sets how high the block jumps.</summary>
	public float jumpHeight;

	/// <summary>Sets how fast the block jumps through the air.</summary>
	public float jumpSpeed;

	/// <summary>Sets the block's ease type when it's recoiling back from shooting.</summary>
	public Tweaser.EaseType recoilEaseType;

	/// <summary>How the block is currently trying to move.</summary>
	public MoveType moveType;

	/// <summary>How much ammo is left in the current alternate gun type.</summary> 
	public int alternateAmmo;
	
	/// <summary>The block's visible mesh object.</summary> 
	[Header("External GameObjects")]
	public Transform blockGeo;

	/// <summary>A trigger collider that parents the player whenever they step on the block.</summary>
	public Collider stepCollider;

	/// <summary>MuzzleFlash GameObject that spawns everytime the block fires.</summary>
	public GameObject muzzleFlash;

	/// <summary>Prefab that spawns when block dies.</summary>
	public Transform deathPrefab;

	/// <summary>Object that spawn when block jumps.</summary>
	public Transform jumpEffect;

	/// <summary>Collision mask to block collisions from specific layers.</summary>
	public LayerMask collisionMask;
	/// <summary>Collision mask to block recoil from hitting specific layers.</summary>
	public LayerMask recoilCollision;

	/// <summary>Sets how fast the block can fire it's weapon.</summary>
	public float fireRate;
	protected float fireTimer;

	/// <summary>How much ammo the block has to fire.</summary>
	public int ammo = 20;

	/// <summary>How much health the block has.</summary>
	public int health = 1;
	protected bool dead;

	protected Direction wantedDirection;
	protected State wantedState;
	protected float stateTimer;

	protected Vector3 prePositionOffset;
	protected Vector3 postPositionOffset;
	protected bool moveComplete;

	protected Vector3 stateStartPosition;
	protected Quaternion stateStartRotation;
	private Vector3 wantedForward;
	private Vector3 wantedUp;
	private Quaternion wantedRotation;
	private Vector3 wantedPosition;

	/// <summary>Object that manager's the block's fx effects.</summary>
	protected EffectsManager effectsManager;

	/// <summary>Called when the script awakes.</summary>
	private void Awake() 
	{
		effectsManager = gameObject.GetComponent<EffectsManager>();
		startRecoilSpeed = recoilSpeed;
		startRecoilDistance = recoilDistance;
	}

	/// <summary>Called on the first frame update.</summary>
	private void Start() 
	{
		wantedRotation = Quaternion.LookRotation(Vector3.forward, Vector3.up);
		stateTimer = 0.0f;
		state = State.Null;
		wantedState = State.Spawn;
		blockGeo.localScale = Vector3.one * 0.001f;
	}

	/// <summary>Called when the script is enabled.</summary>
	private void OnEnable() 
	{
		m_gun = gameObject.GetComponent<GunManager>();
		startMoveSpeed = moveSpeed;
		On_Enable();
	}

	/// <summary>Called when the script is disabled.</summary>
	private void OnDisable() 
	{
		On_Disable();
	}

	/// <summary>Called once per frame.</summary>
	private void Update() 
	{
		if(GameMaster.i && GameMaster.i.isPaused) { return; }

		//State Reasoning
		float easeTime = 0.0f;
		switch(state)
		{
			case State.Null: break;
			case State.Spawn: 
				if(moveComplete) { SwitchState(State.Idle); } 
				break;
			case State.Idle: break;
			case State.Moving: 
				if(moveComplete) { SwitchState(State.Idle); } 
				break;
			case State.Shooting:
				if(wantedDirection == Direction.Up) { SwitchState(State.Jumping); }
				else if(wantedDirection == Direction.Down) { SwitchState(State.Idle); }
				else if(wantedDirection != Direction.None) { SwitchState(State.Recoiling); }
				else { SwitchState(State.Idle); }
				break;
			case State.Recoiling:
				if(moveComplete) { SwitchState(State.Idle); }
				break;
			case State.Jumping:
				if(moveComplete) { SwitchState(State.Idle); }
				break;
			case State.Dead: break;
		}

		//State Checks
		if(dead) { SwitchState(State.Dead); }
		OnReason();

		//State Core
		if(wantedState != state)
		{
			//Exit Last State
			switch(state)
			{
				case State.Null: 
					OnExitNull();
					break;
				case State.Spawn:
					OnExitSpawn();
					break;
				case State.Idle:
					OnExitIdle();
					break;
				case State.Moving:
					OnExitMoving();
					// Past the halfway point of the roll the block commits to the destination
					// square, otherwise it snaps back to where it started, so an interrupted move
					// always ends on a grid square.
					if(Mathf.Min(stateTimer * moveSpeed, 1.0f) >= 0.5f)
					{
						transform.rotation = wantedRotation;
						ResetPosition(postPositionOffset);
						if(debugMode) { Debug.Log("Moving to end pos: " + postPositionOffset); }
					}
					else
					{
						// Walk shifted the pivot by prePositionOffset before rolling, so the start
						// position is rebuilt from it and the shift is undone with the negated
						// offset.
						transform.position = stateStartPosition + prePositionOffset;
						transform.rotation = stateStartRotation;
						ResetPosition(-prePositionOffset);
						if(debugMode) { Debug.Log("Moving to start pos: " + prePositionOffset); }
					}
					if(stepCollider) { stepCollider.enabled = false; }
					break;
				case State.Shooting:
					fireTimer = 0.0f;
					OnExitShooting();
					break;
				case State.Recoiling:
					OnExitRecoiling();
					// Recoil can be cut short by the raycast check, so x and z are rounded back
					// onto whole grid units on exit.
					Vector3 v = transform.position;
					v.x = Mathf.RoundToInt(v.x);
					v.z = Mathf.RoundToInt(v.z);
					transform.position = v;
					break;
				case State.Jumping:
					OnExitJumping();
					if(effectsManager) { effectsManager.PlayEvent(EffectsManager.FXEvent.Action3); }
					// A jump always lands back where it took off; position and rotation are
					// restored in case the bounce did not settle exactly.
					transform.position = stateStartPosition;
					transform.rotation = stateStartRotation;
					break;
				case State.Dead:
					OnExitDead();
					break;
			}

			//Update State Variables
			stateStartPosition = transform.position;
			stateStartRotation = transform.rotation;
			moveComplete = false;
			stateTimer = 0.0f;

			//Enter Next State
			switch(wantedState)
			{
				case State.Null:
					OnEnterNull();	
					break;
				case State.Spawn:
					// Recoil upgrades from IncreaseRecoil are wiped on every spawn.
					recoilSpeed = startRecoilSpeed;
					recoilDistance = startRecoilDistance;
					OnEnterSpawn(); 
					// The block starts two units above its spawn point and drops back down during
					// the spawn update.
					wantedPosition = stateStartPosition + Vector3.up * 2.0f;
					transform.position = wantedPosition;
					blockGeo.localScale = Vector3.one * 0.001f;
					break;
				case State.Idle:
					if(stepCollider) { stepCollider.enabled = false; }
					OnEnterIdle(); 
					break;
				case State.Moving:
					OnEnterMoving(); 
					if(effectsManager) { effectsManager.PlayEvent(EffectsManager.FXEvent.Action1); }
					if(wantedDirection != Direction.None) 
					{ 
						Walk(wantedDirection); 
						if(stepCollider) 
						{ 
							if(debugMode) { Debug.Log("Positioning Step Collider"); }
							// The step collider sits over the square being rolled onto, scaled by
							// block size; the (0.5, 0.5, -0.5) offset centres it on a unit square
							// whose corner is the transform origin.
							stepCollider.transform.position =  stateStartPosition + (GetVectorFromDirection(wantedDirection) + new Vector3(0.5f, 0.5f, -0.5f)) * transform.localScale.x;
							stepCollider.transform.rotation = Quaternion.LookRotation(Vector3.forward, Vector3.up);
							stepCollider.enabled = true;
						}
					}
					break;
				case State.Shooting:
					OnEnterShooting(); 
					// Fire's recoil direction becomes wantedDirection, which the Shooting
					// reasoning then reads next frame to pick jump, recoil or idle.
					wantedDirection = Fire();
					break;
				case State.Recoiling:
					OnEnterRecoiling(); 
					// An obstructed recoil completes at once in place, so the block returns to
					// Idle next frame without moving.
					if(IsValidDirection(wantedDirection))
					{
						Recoil(wantedDirection);
						if(effectsManager) { effectsManager.PlayEvent(EffectsManager.FXEvent.Action2); }
					}
					else
					{
						wantedPosition = transform.position;
						moveComplete = true;
					}
					break;
				case State.Jumping:
					OnEnterJumping(); 
					if(effectsManager) { effectsManager.PlayEvent(EffectsManager.FXEvent.Jump); }
					// Subtracting Vector3.down places the effect half a unit above the geometry
					// centre.
					Transform jef = Instantiate(jumpEffect, blockGeo.position - Vector3.down * 0.5f, Quaternion.LookRotation(Vector3.up, Vector3.right)) as Transform;
					if(GameMaster.i) { jef.parent = GameMaster.i.transform; }
					wantedPosition = stateStartPosition + Vector3.up * jumpHeight;
					break;
				case State.Dead:
					OnEnterDead(); 
					Transform death = Instantiate(deathPrefab, transform.position + new Vector3(0.5f, 0.0f, -0.5f), Quaternion.LookRotation(Vector3.up, Vector3.right)) as Transform;
					if(GameMaster.i) { death.parent = GameMaster.i.transform; }
					// The object is destroyed here, but state is still set and the update below
					// still runs for the rest of this frame.
					Destroy(gameObject);
					break;
			}
			state = wantedState;
		}

		//State Update
		switch(state)
		{
			case State.Null: 
				OnUpdateNull(); 
				break;
			case State.Spawn:
				OnUpdateSpawn(); 
				// The first second of Spawn is a hold; the drop and grow then play over the
				// following second, and the mesh reaches full size after a quarter of it (easeTime
				// 0.25 times 4 = 1).
				easeTime = Mathf.Clamp(stateTimer - 1.0f, 0.0f, 1.0f);
				transform.position = wantedPosition + (stateStartPosition - wantedPosition) * Tweaser.easeOutBounce(easeTime);
				blockGeo.localScale = Vector3.one * Tweaser.easeOutQuad(Mathf.Min(easeTime * 4.0f, 1.0f));
				if(easeTime >= 0.999f) { moveComplete = true; }
				break; 
			case State.Idle:
				OnUpdateIdle(); 
				break;
			case State.Moving: 
				OnUpdateMoving(); 
				// moveSpeed is rolls per second: at 2 a roll takes 0.5 s.
				easeTime = Mathf.Min(stateTimer * moveSpeed, 1.0f);
				// Rotation is always interpolated from the identity facing, which works because
				// ResetPosition reset the rotation when the move began.
				transform.rotation = Quaternion.Slerp(Quaternion.LookRotation(Vector3.forward, Vector3.up), wantedRotation, Tweaser.ease(easeTime, walkEaseType));
				if(moveType == MoveType.Jump)
				{
					Vector3 p = transform.position;
					// Jump-moves rise to jumpHeight during the first half of the roll and fall
					// back in the second; easeTime is remapped to 0..1 for each half.
					if(easeTime <= 0.5f)
					{		
						p.y = stateStartPosition.y + ((stateStartPosition.y + jumpHeight) - stateStartPosition.y) * Tweaser.easeOutQuint(easeTime * 2.0f);
					}
					else
					{		
						p.y = (stateStartPosition.y + jumpHeight) + (stateStartPosition.y - (stateStartPosition.y + jumpHeight)) * Tweaser.easeInQuint(easeTime * 2.0f - 1.0f);
					}
					transform.position = p;
				}
				if(stepCollider) 
				{ 
					stepCollider.transform.position =  stateStartPosition + (GetVectorFromDirection(wantedDirection) + new Vector3(0.5f, 0.5f, -0.5f)) * transform.localScale.x;
					stepCollider.transform.rotation = Quaternion.LookRotation(Vector3.forward, Vector3.up);
				}
				if(easeTime >= 0.999f) { moveComplete = true; }
				break;
			case State.Shooting:
				OnUpdateShooting(); 
				break;
			case State.Recoiling:
				OnUpdateRecoiling(); 
				easeTime = Mathf.Min(stateTimer * recoilSpeed, 1.0f);
				transform.position = stateStartPosition + (wantedPosition - stateStartPosition) * Tweaser.ease(easeTime, recoilEaseType);

				//RayCast checking for obstruction from collision mask
				int pLayer = 12;
				int eLayer = 9;
				// Layers 12 and 9 stop a recoil early when something on them lies within half a
				// unit ahead, separate from recoilCollision.
				int layerMask = (1 << pLayer) | (1 << eLayer);
				RaycastHit hit;
				if(Physics.Raycast(this.blockGeo.transform.position, GetVectorFromDirection(wantedDirection), out hit, 0.5f, layerMask))
				{
					moveComplete = true;
				}

				if(easeTime >= 0.999f) { moveComplete = true; }
				break;
			case State.Jumping:
				OnUpdateJumping(); 
				// The jump clock runs 0..3: 0..1 rises with a quint ease, 1..3 falls with a bounce
				// at half speed, so at jumpSpeed 2 a jump lasts 1.5 s.
				easeTime = Mathf.Min(stateTimer * jumpSpeed, 3.0f);
				if(easeTime <= 1.0f)
				{
					transform.position = stateStartPosition + (wantedPosition - stateStartPosition) * Tweaser.ease(easeTime, Tweaser.EaseType.EaseOutQuint);
				}
				else
				{
					transform.position = wantedPosition + (stateStartPosition - wantedPosition) * Tweaser.ease((easeTime - 1.0f) * 0.5f, Tweaser.EaseType.EaseOutBounce);
				}
				if(easeTime >= 2.999f) { moveComplete = true; }
				break;
			case State.Dead:
				OnUpdateDead(); 
				break;
		}

		//Increment Timers
		stateTimer += Time.deltaTime;
		fireTimer += Time.deltaTime;
	}

	/// <summary>Called when the block is enabled.</summary>
	virtual public void On_Enable()
	{ }

	/// <summary>Called when the block is disabled.</summary>
	virtual public void On_Disable()
	{ }

	virtual public void OnEnterNull()
	{ }
	virtual public void OnUpdateNull()
	{ }
	virtual public void OnExitNull()
	{ }
	virtual public void OnEnterSpawn()
	{ }
	virtual public void OnUpdateSpawn()
	{ }
	virtual public void OnExitSpawn()
	{ }
	virtual public void OnEnterIdle()
	{ }
	virtual public void OnUpdateIdle()
	{ }
	virtual public void OnExitIdle()
	{ }
	virtual public void OnEnterMoving()
	{ }
	virtual public void OnUpdateMoving()
	{ }
	virtual public void OnExitMoving()
	{ }
	virtual public void OnEnterShooting()
	{ }
	virtual public void OnUpdateShooting()
	{ }
	virtual public void OnExitShooting()
	{ }
	virtual public void OnEnterRecoiling()
	{ }
	virtual public void OnUpdateRecoiling()
	{ }
	virtual public void OnExitRecoiling()
	{ }
	virtual public void OnEnterJumping()
	{ }
	virtual public void OnUpdateJumping()
	{ }
	virtual public void OnExitJumping()
	{ }
	virtual public void OnEnterDead()
	{ }
	virtual public void OnUpdateDead()
	{ }
	virtual public void OnExitDead()
	{ }
	virtual public void OnReason() 
	{ }
	virtual public void TriggerEnter(Collider other) 
	{ }

	/// <summary>Resets the block to the ground and removes any parenting bugs.</summary>
	/// <param name="posOffset">The position offset for the block.</param>
	public void ResetPosition(Vector3 posOffset)
	{
		blockGeo.parent = null;
		transform.rotation = Quaternion.LookRotation(Vector3.forward, Vector3.up);
		transform.position += posOffset;
		blockGeo.parent = transform;
	}

	/// <summary>Starts the walk function using a direction to walk.</summary>
	/// <param name="directionToWalk">The direction to move.</param>
	public void Walk(Direction directionToWalk)
	{
		//Front Wall
		if(directionToWalk == Direction.Forward)
		{
			wantedForward = Vector3.down;
			wantedUp = Vector3.forward;
			wantedRotation = Quaternion.LookRotation(wantedForward, wantedUp);
			
			prePositionOffset = Vector3.zero;
			ResetPosition(prePositionOffset);
			
			postPositionOffset = Vector3.forward * transform.localScale.x;
		}

		//Back Wall
		if(directionToWalk == Direction.Back)
		{
			wantedForward = Vector3.up;
			wantedUp = Vector3.back;
			wantedRotation = Quaternion.LookRotation(wantedForward, wantedUp);
			
			prePositionOffset = Vector3.back * transform.localScale.x;
			ResetPosition(prePositionOffset);
			
			postPositionOffset = Vector3.zero;
		}
		
		//Left Wall
		if(directionToWalk == Direction.Left)
		{
			wantedForward = Vector3.forward;
			wantedUp = Vector3.left;
			wantedRotation = Quaternion.LookRotation(wantedForward, wantedUp);

			prePositionOffset = Vector3.zero;
			ResetPosition(prePositionOffset);
			
			postPositionOffset = Vector3.left * transform.localScale.x;
		}
		
		//Right Wall
		if(directionToWalk == Direction.Right)
		{
			wantedForward = Vector3.forward;
			wantedUp = Vector3.right;
			wantedRotation = Quaternion.LookRotation(wantedForward, wantedUp);

			prePositionOffset = Vector3.right * transform.localScale.x;
			ResetPosition(prePositionOffset);
			
			postPositionOffset = Vector3.zero;
		}
	}

	/// <summary>Starts the recoil function using a direction to recoil.</summary>
	/// <param name="recoilDirection">The direction to recoil.</param>
	public void Recoil(Direction recoilDirection)
	{
		//Right Recoil
		if(recoilDirection == Direction.Right)
		{
			wantedPosition = transform.position + Vector3.right * recoilDistance;
		}

		//Left Recoil
		else if(recoilDirection == Direction.Left)
		{
			wantedPosition = transform.position + Vector3.left * recoilDistance;
		}

		//Up Recoil
		else if(recoilDirection == Direction.Up)
		{
			// Upward recoil uses jumpHeight, not recoilDistance.
			wantedPosition = transform.position + Vector3.up * jumpHeight;
		}

		//Down Recoil
		else if(recoilDirection == Direction.Down)
		{
			wantedPosition = transform.position;
		}

		//Forward Recoil
		else if(recoilDirection == Direction.Forward)
		{
			wantedPosition = transform.position + Vector3.forward * recoilDistance;
		}

		//Back Recoil
		else if(recoilDirection == Direction.Back)
		{
			wantedPosition = transform.position + Vector3.back * recoilDistance;
		}

		//Defaulting
		else
		{
			wantedPosition = transform.position;
		}




	}

	/// <summary>Kills this block and removes it from the game.</summary>
	public void Kill()
	{
		dead = true;
		if(GameMaster.i) { GameMaster.i.AddKill(this.transform); }
		// Non-player blocks drop a powerup on death; PowerupManager.i is used without a presence
		// check.
		if(this.transform.tag != "Player") { PowerupManager.i.SpawnPowerup(this.transform); }
	}

	/// <summary>OnTrigger event that checks if collider has entered this one.</summary>
	/// <param name="other">The rigidbody/collider that entered this block.</param>
	private void OnTriggerEnter(Collider other) 
	{
		TriggerEnter(other);
	}

	/// <summary>Checks for a direction to see if it's free from any obstacles.</summary>
	/// <param name="dir">The direction to check.</param>
	/// <returns>True if it's a valid direction.</returns>
	public bool IsValidDirection(Direction dir)
	{
		bool val = true;

		//Check Collisions for direction
		RaycastHit hit;
		float blockScale = transform.localScale.x;
		Vector3 rayDir = GetVectorFromDirection(dir);

		//Retrieve ray hits
		for(int x = 0; x < blockScale; x++)
		{
			for(int z = 0; z < blockScale; z++)
			{
				Color col = Color.green;
				Vector3 pos = transform.position + new Vector3(x + 0.5f, 0.5f, -z - 0.5f);
				if(Physics.Raycast(pos, rayDir, out hit, blockScale, collisionMask))
				{
					string hitTag = hit.collider.tag;
					if(hit.rigidbody) { hitTag = hit.rigidbody.tag; }
					// Players and powerups do not block movement, but the player does block while
					// no kill has been scored yet.
					if(hitTag != "Player" && hitTag != "Powerup") { val = false; }
					if(hitTag == "Player" && GameMaster.i.numberOfKills == 0) { val = false; }
					col = Color.red;
				}
				if(debugMode) { Debug.DrawRay(pos, rayDir * blockScale, col); }
			}
		}
		return val;
	}

	/// <summary>Returns a vector from the block's direction.</summary>
	/// <param name="dir">The direction to recieve.</param>
	/// <returns>The vector from the block's direction.</returns>
	public Vector3 GetVectorFromDirection(Direction dir)
	{
		Vector3 vect = Vector3.zero;

		//Use up as wall
		if(dir == Direction.Up)		{ vect = Vector3.up; }

		//Use down as ground
		if(dir == Direction.Down)	{ vect = Vector3.down; }

		//Left as wall
		if(dir == Direction.Left)	{ vect = Vector3.left; }

		//Right as wall
		if(dir == Direction.Right)	{ vect = Vector3.right; }

		//Forward as wall
		if(dir == Direction.Forward){ vect = Vector3.forward; }

		//Back as wall
		if(dir == Direction.Back)	{ vect = Vector3.back; }
		
		return vect;
	}

	/// <summary>Switches the block to a desired state.</summary>
	/// <param name="toState">The desired state to switch to.</param>
	public void SwitchState(State toState)
	{
		wantedState = toState;
	}

	/// <summary>Fires the block's gun and checks for ammo.</summary>
	/// <returns>The direction of the gun's recoil.</returns>
	public Direction Fire()
	{
		if(!m_gun) { return Direction.None; }
		Direction dir = Direction.None;
		if(gunType == Gun.Type.Regular)
		{
			if(ammo > 0)
			{
				// Ammo is capped at one below chamberMax after a shot, and the new count is passed
				// to the gun.
				ammo = Mathf.Clamp(ammo - 1, 0, m_gun.currentGun.chamberMax-1);
				dir = m_gun.Fire(ammo);
			}
			else
			{ 
				dir = Direction.None; 
				muzzleFlash.SetActive(false);
				muzzleFlash.SetActive(true);
				if(GameMaster.i) { GameMaster.i.textScroll.SendHeadline("Breaking: Shooter out of ammo!", 3.0f); }
			}
		}
		else
		{
			if(alternateAmmo > 0)
			{
				alternateAmmo = Mathf.Max(alternateAmmo - 1, 0);
				dir = m_gun.Fire(alternateAmmo);
				// When the special gun runs dry the block falls back to the regular gun with a
				// full chamber.
				if(alternateAmmo <= 0)
				{
					gunType = Gun.Type.Regular;
					m_gun.EquipGun(gunType);
					ammo = m_gun.currentGun.chamberMax;
				}
			}
		}
		return dir;
	}

	/// <summary>Adds ammo to the block.</summary>
	/// <param name="amount">The amount of ammo to add.</param>
	public void AddAmmo(int amount)
	{
		if(!m_gun) { return; }
		ammo = Mathf.Min(ammo + amount, m_gun.currentGun.chamberMax);
		if(m_gun && m_gun.currentGun && m_gun.currentGun.type == Gun.Type.Regular) { m_gun.currentGun.Reload(); }
	}

	/// <summary>Increases the speed of the block's movement.</summary>
	/// <param name="amount">The amount to increase by.</param>
	public void IncreaseSpeed(float amount)
	{
		moveSpeed += amount;
	}

	/// <summary>Increases the amount of back recoil applied to the block.</summary>
	/// <param name="amount">the amount to increase by.</param>
	public void IncreaseRecoil(float amount)
	{
		// recoilTime is distance over speed before the change; speed is then rescaled by it and
		// raised by 10%. Example: distance 2, speed 4 gives time 0.5, speed 2, then 2.2.
		float recoilTime = recoilDistance / recoilSpeed;
		recoilDistance += Mathf.Round(amount);
		recoilSpeed = recoilSpeed * recoilTime;
		recoilSpeed += recoilSpeed * 0.1f;
	}

	/// <summary>Gives the block a new gun type.</summary>
	/// <param name="t">The gun type.</param>
	/// <param name="amount">The amount of ammo to add.</param>
	public void GiveGun(Gun.Type t, int amount)
	{
		if(!m_gun) { return; }
		if(gunType != t || !m_gun.currentGun)
		{	
			gunType = t;
			m_gun.EquipGun(t);
		}
		else
		{	
			m_gun.currentGun.Reload();
		}
		// Special ammo is always refilled to the gun's chamberMax; the amount argument is not
		// used.
		alternateAmmo = m_gun.currentGun.chamberMax;
		// Regular ammo is raised to at least one.
		ammo = ammo > 1 ? ammo : 1;
	}

	/// <summary>Gives the block quad ammo.</summary>
	/// <param name="amount">The amount of ammo to add.</param>
	public void GiveQuadGun(int amount)
	{
		GiveGun(Gun.Type.Quad, amount);
	}

	/// <summary>Gives the block trident ammo.</summary>
	/// <param name="amount">The amount of ammo to add.</param>
	public void GiveTridentGun(int amount)
	{
		GiveGun(Gun.Type.Trident, amount);
	}

	/// <summary>Gives the block grenade ammo.</summary>
	/// <param name="amount">The amount of ammo to add.</param>
	public void GiveGrenadeGun(int amount)
	{
		GiveGun(Gun.Type.Grenade, amount);
	}

	/// <summary>Gives the block nuke ammo.</summary>
	/// <param name="amount">The amount of ammo to add.</param>
	public void GiveNuke(int amount)
	{
		GiveGun(Gun.Type.Nuke, amount);
	}

	/// <summary>Gives the block dual fire ammo.</summary>
	/// <param name="amount">The amount of ammo to add.</param>
	public void GiveDualGun(int amount)
	{
		GiveGun(Gun.Type.Dual, amount);
	}
}
