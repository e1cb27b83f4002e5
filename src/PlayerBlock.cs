using UnityEngine;

/// <summary>
/// Player-driven block: reads touch input each frame and turns taps into jump, dash or shot.
/// </summary>
public class PlayerBlock : BlockController
{
    [Header("Player Properties")]
    public bool controllable = true;
    public ParticleSystem trail;
    public bool isKiller = false;
    public bool canDash;
    public float dashCooloff;

    private float h;
    private float v;
    private float tap;

    private float dashTimer = 0f;
    private bool keyUp;

    //OnEnter is called when a new state is entered
	#region IDLE
	public override void OnEnterIdle(){}

    //OnUpdate is called as long as the state is active
    public override void OnUpdateIdle()
    {
        UpdateControls();
        CalculateWantedDirection();
        if (wantedDirection != Direction.None)
        {
            SwitchState(State.Moving);
        }
        // Tap strength 0.5 or more counts as pressed. Stick near centre (0.4 or less) means jump;
        // a tilted stick means dash once the cooldown has passed; otherwise the block fires if the
        // fire rate allows.
        if (tap >= 0.5f)
        {
            if (canJump && (new Vector2(h, v)).magnitude <= 0.4f && keyUp)
            {
                SwitchState(State.Jumping);
                Debug.Log("Switching State to: Jumping");
            }
            else if (canDash && (new Vector2(h, v)).magnitude > 0.4f && dashTimer >= dashCooloff && keyUp)
            {
                SwitchState(State.Recoiling);
                if (debugMode)
                    Debug.Log("Switching State to: Recoiling");
            }
            else if (fireTimer >= (1f / fireRate) && keyUp)
            {
                SwitchState(State.Shooting);
                if (debugMode)
                    Debug.Log("Switching State to: Shooting");
            }
            // keyUp stays false until the tap is released, so holding a tap triggers just one
            // action.
            keyUp = false;
        }
        else
        {
            keyUp = true;
        }
        // The dash cooldown only runs down while idle or moving.
        dashTimer += Time.deltaTime;
    }

    //OnExit is called when the state is about to be left
    public override void OnExitIdle(){}
	#endregion

	#region MOVING
	//OnEnter is called when a new state is entered
    public override void OnEnterMoving()
    {
        // The trail puff is scaled to the block, 1.4 times its width.
        trail.startSize = transform.localScale.x * 1.4f;
        trail.Emit(1);
    }

    //OnUpdate is called as long as the state is active
    public override void OnUpdateMoving()
    {
        UpdateControls();
        if (tap >= 0.5f)
        {
            if (canJump && (new Vector2(h, v)).magnitude <= 0.4f && keyUp)
            {
                SwitchState(State.Jumping);
                if (debugMode)
                    Debug.Log("Switching State to: Jumping");
            }
            else if (canDash && (new Vector2(h, v)).magnitude > 0.4f && dashTimer >= dashCooloff && keyUp)
            {
                SwitchState(State.Recoiling);
                if (debugMode)
                    Debug.Log("Switching State to: Recoiling");
            }
            else if (fireTimer >= (1f / fireRate) && keyUp)
            {
                SwitchState(State.Shooting);
                if (debugMode)
                    Debug.Log("Switching State to: Shooting");
            }
            keyUp = false;
        }
        else
        {
            keyUp = true;
        }

        dashTimer += Time.deltaTime;
    }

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
	public override void OnEnterRecoiling()
	{
		dashTimer = 0f;
	}

	//OnUpdate is called as long as the state is active
	public override void OnUpdateRecoiling(){}

	//OnExit is called when the state is about to be left
	public override void OnExitRecoiling(){}
	#endregion

	#region JUMPING
	//OnEnter is called when a new state is entered
	public override void OnEnterJumping()
	{
	}

	//OnUpdate is called as long as the state is active
	public override void OnUpdateJumping()
	{
		// While a tap is held, a tilted stick starts a dash only near the ground (y at most 1) and
		// only after a fresh tap.
		UpdateControls();
		if(tap >= 0.5f)
		{
			CalculateWantedDirection();
			if(canDash && (new Vector2(h, v)).magnitude > 0.4f)
			{
				if(transform.position.y <= 1f && keyUp)
				{
					SwitchState(State.Recoiling);
					keyUp = false;
				}
			}
		}
		else
		{
			keyUp = true;
		}
	}

	//OnExit is called when the state is about to be left
	public override void OnExitJumping(){}
	#endregion

	#region DEAD
	//OnEnter is called when a new state is entered
	public override void OnEnterDead()
	{

	}

	//OnUpdate is called as long as the state is active
	public override void OnUpdateDead(){}

	//OnExit is called when the state is about to be left
	public override void OnExitDead(){}
	#endregion

	#region OTHER FUNCTIONS
	/// <summary>
	/// The tag comes from the rigidbody when one exists, so compound colliders report their owner's
	/// tag.
	/// </summary>
	public override void TriggerEnter(Collider other)
	{
		string tempTag = other.tag;
		if(other.attachedRigidbody)
		{
			tempTag = other.attachedRigidbody.tag;
		}
		if(tempTag == "Projectile")
		{
			Kill();
		}
		if(tempTag == "Civilian")
		{
			// Civilian and killer-mode hits assume the other collider has a rigidbody, which
			// receives the Kill message.
			other.attachedRigidbody.gameObject.SendMessage("Kill");
		}
		if(tempTag == "Enemy" || tempTag == "Block")
		{
			if(!isKiller)
			{
				Kill();
			}
			else
			{
				other.attachedRigidbody.gameObject.SendMessage("Kill");
			}
		}
	}

    //UpdateControls retrieves the control info
    void UpdateControls()
    {
        // With controls off, all input reads as zero, so the block stays idle.
        if(!controllable)
        {
            h = 0f;
            v = 0f;
            tap = 0f;
        }
        else
        {
            h = TouchController.i.h;
            v = TouchController.i.v;
            tap = TouchController.i.tap;
        }
    }

    //CalculateWantedDirection computes the Direction we want to go
    void CalculateWantedDirection()
    {
        // Flattening the camera's forward vector keeps a pitched camera from tilting the stick
        // mapping.
        Vector3 forwardDirection = Camera.main.transform.TransformDirection(Vector3.forward);
        forwardDirection.y = 0f;
        forwardDirection.Normalize();
        Quaternion snappedForward = Quaternion.LookRotation (forwardDirection, Vector3.up);

        if ((new Vector2(h, v)).magnitude >= 0.4f)
        {
            float wantedDotForward = Vector3.Dot(Vector3.forward, snappedForward * (new Vector3(h, 0f, v)).normalized);
            float wantedDotRight = Vector3.Dot(Vector3.right, snappedForward * (new Vector3(h, 0f, v)).normalized);
            // Dot products split the input into 120-degree forward and back arcs and sideways arcs
            // between: forward above 0.5, back at -0.5 or below.
            if (wantedDotForward <= -0.5f)
            {
                wantedDirection = Direction.Back;
            }
            else if (wantedDotForward <= 0.5f)
            {
                if (wantedDotRight >= 0f)
                {
                    wantedDirection = Direction.Right;
                }
                else
                {
                    wantedDirection = Direction.Left;
                }
            }
            else
            {
                wantedDirection = Direction.Forward;
            }
        }
        else
        {
            wantedDirection = Direction.None;
        }
        if (!IsValidDirection(wantedDirection))
        {
            wantedDirection = Direction.None;
        }
    }
	#endregion
}
