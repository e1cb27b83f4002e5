/*
 * Moves an enemy block between random points inside the enemy spawners' bounds while it steers
 * away from nearby players. During idle, after a short randomised wait, it takes the offset to its
 * target and bends it away from each player within avoidDistance. It smooths that offset and
 * reduces it to one of four axis directions, trying the other axis if the first is blocked.
 * Picking a direction switches the block to Moving. Each projectile hit costs one health point.
 */
using UnityEngine;

public class AvoiderBlock : BlockController {
	private Vector3 targetPosition;
	
	private float randomTime;
	
	public float idleWaitTime;
	
	public float avoidDistance = 15;
	private Vector3 targetOffset;
	private Vector3 wantedTargetOffset;
	
	public override void OnExitSpawn() {
		if (EnemyManager.i.enemySpawners.Length > 0){
			// It picks a random spawner and then a random point in that spawner's bounds. With no
			// spawners, the block targets the spot where it already stands.
			targetPosition = EnemyManager.i.enemySpawners[Random.Range (0, EnemyManager.i.enemySpawners.Length)].RandomPointInBounds ();
		}else{
			targetPosition = transform.position;
		}
	}
	
	public override void OnEnterIdle() {
		// Up to 0.1 s of jitter staggers blocks that share the same idleWaitTime.
		randomTime = idleWaitTime + Random.Range (0.0f, 0.1f);
	}
	
	public override void OnUpdateIdle() {
		if (stateTimer > randomTime){
			targetOffset = Vector3.zero;
			float magnitude = 0;
			
			targetOffset = (targetPosition - blockGeo.position);
		
			Color debugColor = Color.green;
			foreach (PlayerBlock player in GameMaster.i.players){
				if (!player){
					continue;
				}
				
				Vector3 offset = blockGeo.position - player.blockGeo.position;
				if (offset.magnitude <= avoidDistance){
					// The eased input runs from 0 at the edge of avoidDistance to 1 at zero
					// distance. A player 7.5 units away with avoidDistance 15 gives 0.5.
					float ease = Tweaser.easeInOutQuad(1 - offset.magnitude/avoidDistance);
					
					// The heading turns partway from the target toward directly away from the
					// player. The original length is kept, so the distance to the target still
					// decides arrival.
					targetOffset = Vector3.Slerp(targetOffset.normalized, offset.normalized, ease)*targetOffset.magnitude;
					
					// Each close player adds up to 1.3 speed per update, capped at three times
					// startMoveSpeed. The decay after the loop then takes 0.4 per update back down
					// toward startMoveSpeed.
					moveSpeed = Mathf.Min(moveSpeed + 1.3f*ease, startMoveSpeed*3);
					
					debugColor = Color.red;
					
					wantedTargetOffset = Vector3.Slerp (wantedTargetOffset, targetOffset, ease);
				}
			}
			moveSpeed = Mathf.Max (moveSpeed - 0.4f, startMoveSpeed);
			
			// The offset is flattened to the ground plane, so height differences affect neither
			// arrival nor the choice of axis.
			targetOffset.y = 0;
			magnitude = targetOffset.magnitude;
			// Each update moves the steering vector 10% toward the new offset, so direction
			// changes come gradually.
			wantedTargetOffset = Vector3.Slerp (wantedTargetOffset, targetOffset, 0.1f);
			if (debugMode){
				Debug.Log("target offset: " + targetOffset);
				Debug.DrawRay(blockGeo.position, wantedTargetOffset, debugColor);
				Debug.Log ("target mag: " + magnitude.ToString ());
			}
			
			
			// The target counts as reached within 85% of the block's x scale. For example, a scale
			// of 2 gives 1.7 units.
			if (magnitude >= 0.85f*transform.localScale.x){
				// The larger horizontal component picks the axis, and a tie goes to z.
				if (Mathf.Abs (wantedTargetOffset.x) > Mathf.Abs (wantedTargetOffset.z)){
					if (wantedTargetOffset.x < 0){
						wantedDirection = Direction.Left;
					}else{
						wantedDirection = Direction.Right;
					}
				}else{
					if (wantedTargetOffset.z < 0){
						wantedDirection = Direction.Back;
					}else{
						wantedDirection = Direction.Forward;
					}
				}
			}else{
				//Final destination reached
				wantedDirection = Direction.None;
				if (EnemyManager.i.enemySpawners.Length > 0){
					targetPosition = EnemyManager.i.enemySpawners[Random.Range (0, EnemyManager.i.enemySpawners.Length)].RandomPointInBounds ();
				}else{
					targetPosition = transform.position;
				}
			}
			
			// A blocked move falls back to the other axis, using the sign of that axis's smoothed
			// component. If that also fails, the block stays idle.
			if (!IsValidDirection(wantedDirection)){
				if (wantedDirection == Direction.Left || wantedDirection == Direction.Right){
					if (wantedTargetOffset.z < 0){
						wantedDirection = Direction.Back;
					}else{
						wantedDirection = Direction.Forward;
					}
				}else{
					if (wantedTargetOffset.x < 0){
						wantedDirection = Direction.Left;
					}else{
						wantedDirection = Direction.Right;
					}
				}
			}
			if (!IsValidDirection(wantedDirection)){
				wantedDirection = Direction.None;
			}
			
			if (wantedDirection != Direction.None){
				wantedState = State.Moving;
			}
		}
	}
	
	public override void OnExitIdle() {
	}
	
	public override void OnEnterMoving() {
	}
	
	public override void OnUpdateMoving() {
		Debug.DrawRay (blockGeo.position, wantedTargetOffset, Color.green);
	}
	
	public override void OnExitMoving() {
	}
		
	public override void OnEnterShooting() {
	}
		
	public override void OnUpdateShooting() {
	}
		
	public override void OnExitShooting() {
	}
		
	public override void OnEnterRecoiling() {
	}
		
	public override void OnUpdateRecoiling() {
	}
		
	public override void OnExitRecoiling() {
	}
		
	public override void OnEnterJumping() {
	}
		
	public override void OnUpdateJumping() {
	}
		
	public override void OnExitJumping() {
	}
		
	public override void OnEnterDead() {
	}
		
	public override void OnUpdateDead() {
	}
		
	public override void OnExitDead() {
	}
	
	public override void TriggerEnter (Collider other){
		// The tag of the attached rigidbody overrides the collider's own tag, so projectiles whose
		// colliders sit on child objects still count.
		string tag = other.tag;
		if (other.attachedRigidbody){
			tag = other.attachedRigidbody.tag;
		}
		if (tag == "Projectile"){
			health--;
			if (health <= 0){
				Kill ();
			}
		}
	}
	
}
