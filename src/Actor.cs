/*
 * Freezes and restores the physics and particle effects under this object whenever the global
 * pause flag changes, checking that flag ten times a second. Pause and Resume share saved state in
 * arrays that follow the order of the rigidbody array, and the paused flag stops either from
 * running twice in a row.
 */
using UnityEngine;

public class Actor : MonoBehaviour {
	private Rigidbody[] __rigidbodies;
	private ParticleSystem[] __particleSystems;
	
	/// <summary>
	/// Slot i holds what Pause saved for rigidbody i, and Resume reads it back.
	/// </summary>
	private Vector3[] __velocity;
	private Vector3[] __angularVelocity;
	private bool[] __kinematic;
	
	
	[HideInInspector]
	public bool __isPaused = false;
	
	public virtual void Awake(){
		__rigidbodies = gameObject.GetComponentsInChildren<Rigidbody>();
		__particleSystems = gameObject.GetComponentsInChildren<ParticleSystem>();
		
		__velocity = new Vector3[__rigidbodies.Length];
		__angularVelocity = new Vector3[__rigidbodies.Length];
		__kinematic = new bool[__rigidbodies.Length];
		
		// Starts at once and repeats every 0.1 s, so a pause can take effect up to a tenth of a
		// second late. CheckForPause does nothing while GameMaster.i is missing.
		InvokeRepeating ("CheckForPause", 0F, 0.1F);
	}
	
	public void CheckForPause(){
		if (GameMaster.i){
			if (GameMaster.i.isPaused){
				Pause ();
			}else{
				Resume ();
			}
		}
	}
	
	public void Pause(){
		if (__isPaused){
			return;
		}
		__isPaused = true;
		
		//Pause particles
		if (__particleSystems.Length > 0){
			foreach (ParticleSystem system in __particleSystems) {
				system.Pause(true);
			}
		}
		
		//Pause rigidbodys
		if (__rigidbodies.Length > 0){
			int i = 0;
			foreach (Rigidbody body in __rigidbodies) {
				// The earlier kinematic flag is saved for every body, so bodies that were already
				// kinematic are left as they are on Resume.
				__kinematic[i] = body.isKinematic;
				
				if (!body.isKinematic){
					__velocity[i] = body.velocity;
					__angularVelocity[i] = body.angularVelocity;
					body.isKinematic = true;
				}
				i++;
			}
		}
	}
	
	public void Resume(){
		if (!__isPaused){
			return;
		}
		
		__isPaused = false;
		
		//Resume particles
		if (__particleSystems.Length > 0){
			foreach (ParticleSystem system in __particleSystems) {
				system.Play ();
			}
		}
		
		//Resume rigidbodys
		if (__rigidbodies.Length > 0){
			int i = 0;
			foreach (Rigidbody body in __rigidbodies) {
				if (!__kinematic[i]){
					// A kinematic body takes no velocity, so it is made dynamic first.
					body.isKinematic = __kinematic[i];
					
					body.velocity = __velocity[i];
					body.angularVelocity = __angularVelocity[i];
				}
				
				i++;
			}
		}
		
	}
}
