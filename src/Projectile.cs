/*
 * Physics projectile: Start pushes it forward once with a force scaled by speed and disables its
 * collider, Update turns the collider on after a brief delay and destroys it after eight seconds,
 * and the first trigger contact releases its children, spawns an explosion by the other object's
 * tag, then destroys it.
 */
using UnityEngine;

public class Projectile : Actor {

    public float speed;
    public Transform[] explosions;
    protected Rigidbody _rigidbody;
    protected Collider _collider;
    float aliveTimer = 0;
    public bool isActive = true;

    public override void Awake()
    {
        base.Awake();

        isActive = true;
    }

    void Start()
    {
        _rigidbody = gameObject.GetComponent<Rigidbody>();

        _rigidbody.AddForce(speed * transform.TransformDirection(Vector3.forward));

        _collider = gameObject.GetComponent<Collider>();
        // The collider stays off for the first 0.04 seconds, so the projectile cannot trigger on
        // anything at its spawn point.
        _collider.enabled = false;
    }
	
	void Update() {

        if (__isPaused)
        {
            return;
        }
		
        aliveTimer += Time.deltaTime;
        // While isActive is false the collider stays off, so the projectile never triggers.
        if (aliveTimer > 0.04f && !_collider.enabled && isActive)
        {
            _collider.enabled = true;
        }
        
        if (aliveTimer > 8)
        {
            Destroy(gameObject);
        }
	}

    void OnTriggerEnter(Collider other)
    {
        // From the last child down, since each one detached shifts the ones after it.
        for (int c = transform.childCount - 1; c >= 0; c--)
        {
            Transform child = transform.GetChild(c);
            child.parent = null;
            child.gameObject.SendMessage("Deactivate", SendMessageOptions.DontRequireReceiver);
        }

        Transform explosion = null;

        // Tags other than these two spawn no explosion, but the projectile is still destroyed.
        if (other.tag == "Environment") {
            explosion = Instantiate(explosions[0], transform.position, Quaternion.LookRotation(transform.TransformDirection(Vector3.down), transform.TransformDirection(Vector3.up))) as Transform; 
        } else if(other.tag == "Block")
        {
            // This explosion is placed at the block's position, not at the projectile's.
            explosion = Instantiate(explosions[2], other.transform.position, Quaternion.LookRotation(Vector3.up, Vector3.right)) as Transform;
        }

        // The explosion is parented under GameMaster only when one exists.
        if (explosion != null && GameMaster.i)
        {
            explosion.parent = GameMaster.i.transform;
        }

        Destroy(gameObject);
    }
}
