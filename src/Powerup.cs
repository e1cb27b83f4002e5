/*
 * A pickup that first hops from where it spawns to a landing cell and then spins there. Start
 * picks the landing spot: either the spawn spot itself, or a random point up to maxStartDistance
 * away. That point leans toward the nearest Player-tagged object and stops short of anything a
 * raycast hits. Update moves it along an eased arc driven by timer, and the same timer ends its
 * lifetime through Kill(false). A Player-tagged rigidbody touching it after a short delay gets the
 * effect for its PowerupType, and then Kill(true) plays the collect effect and headline before
 * destroying it.
 */
using UnityEngine;

public class Powerup : Actor
{
	public PowerupType type;

	public bool spawnInPlace;
	public float lifetime; // How long till the coin despawns
	/// <summary>
	/// Advances at 1.5 × deltaTime until it passes 0.5 and at 0.5 × deltaTime after that, so it is
	/// not seconds. The flight, the lifetime check and the pickup delay all read it.
	/// </summary>
	private float timer = 0f;
	public float rotateSpeed = 2f;
	public int price;
	private float moveSpeed = 1f;

	public Transform powerUpCollectEffect;
	public Transform powerUpTimeUpEffect;
	public int amount = 10;

	private Vector3 startingPosition;
	private Vector3 wantedPosition;
    public float playerAttraction;
	public float maxStartDistance;
	public string headline;

	/// <summary>
	/// Peak of the hop above y 0.5: 0.5 to 0.75 when spawning in place, otherwise 0.5 to 2 scaled
	/// by the throw distance.
	/// </summary>
	private float jumpHeight;

    void Start()
    {
		Transform closestPlayer = null;

        startingPosition = transform.position;
        
        if (spawnInPlace)
        {
            wantedPosition = startingPosition;

            wantedPosition.y = 0.5f;

            jumpHeight = Random.Range(0.5f, 0.75f);

            moveSpeed = Random.Range(1.1f, 1.4f);
        }
        else
        {
            // Find the distance to the closest player
            Vector3 distanceToClosestPlayer = Vector3.zero;
            {
                int loopID = 0;
                GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
                foreach (GameObject player in players)
                {
                    Vector3 distToPlayer = player.transform.position - transform.position;

                    // loopID == 0 makes the first player the starting pick, since the zero-vector
                    // start would otherwise beat every real distance; ties keep the earlier
                    // player.
                    if (distToPlayer.magnitude < distanceToClosestPlayer.magnitude || loopID == 0)
                    {
                        closestPlayer = player.transform;
                        distanceToClosestPlayer = distToPlayer;
                    }

                    loopID++;
                }
            }
            // Flattened so the Slerp below bends only the horizontal heading toward the player.
            distanceToClosestPlayer.y = 0f;
            Vector2 pos = Random.insideUnitCircle;
		    Vector3 randomPosition = new Vector3(pos.x, 0, pos.y).normalized;
            // playerAttraction 0 keeps the random heading and 1 aims straight at the nearest
            // player; values in between turn part of the way along the arc.
            if(closestPlayer)
            {
				//Move towards closest player

				randomPosition = Vector3.Slerp(randomPosition, distanceToClosestPlayer.normalized, playerAttraction);
            }
			// For example, maxStartDistance 4 gives a throw of 2 to 4.
			float distance = Random.Range(maxStartDistance * 0.5f, maxStartDistance);

			//Ray to make sure nothing is in the way
		    RaycastHit checkHit;
			int checkLayerMask = (1 << 9) | (1 << 12);
			if (Physics.Raycast (transform.position, randomPosition, out checkHit, distance, checkLayerMask))
			{
				// Stops half a unit before the hit and never goes below zero: a throw of 4 with a
				// hit at 2.5 becomes 2, and a hit at 0.3 becomes 0.
				distance = Mathf.Min (distance, Mathf.Max (0f, checkHit.distance - 0.5f));
			}
			wantedPosition = transform.position + randomPosition * distance;
            // Floor plus 0.5 snaps to a cell centre: 3.7 becomes 3.5 and -0.2 becomes -0.5.
            wantedPosition.x = Mathf.Floor(wantedPosition.x) + 0.5f;
            wantedPosition.y = 0.5f;
            wantedPosition.z = Mathf.Floor(wantedPosition.z) + 0.5f;
			// Longer throws hop higher and fly slower. At full distance jumpHeight is 2 and
			// moveSpeed 0.7; at half distance they are 1.25 and 1.1.
			jumpHeight = Mathf.Lerp(0.5f, 2f, distance / maxStartDistance);
			moveSpeed = Mathf.Lerp(1.5f, 0.7f, distance / maxStartDistance);
        }
        Vector3 rotation = transform.eulerAngles;
        rotation.y = Random.Range(-180f, 180f);
        transform.eulerAngles = rotation;
	}
	
	// Update is called once per frame
	void Update () 
	{
        Vector3 pos = transform.position;
        // Clamped at 1, so once timer × moveSpeed reaches 1 the object stays on wantedPosition.
        float t = Mathf.Min(timer * moveSpeed, 1f);
		pos = Vector3.Lerp(startingPosition, wantedPosition, Tweaser.easeOutSine(t));
		// In the first half, easeOutQuad of t × 2 lifts it toward jumpHeight. In the second half,
		// 1 minus easeOutBounce of the remapped t brings it down.
		if (t <= 0.5f)
		{
            pos.y = 0.5f + jumpHeight * Tweaser.easeOutQuad(t * 2f);
		}
        else if (t <= 0.999f)
        {
            pos.y = 0.5f + jumpHeight * (1 - Tweaser.easeOutBounce(t * 2f - 1f));
        }
        else
        {
            // Past 0.999 the height is pinned to exactly 0.5.
            pos.y = 0.5f;
        }
        transform.position = pos;

        Vector3 angles = transform.eulerAngles;
        // rotateSpeed counts turns per second: 2 gives 720 degrees per second.
        angles.y += Time.deltaTime * rotateSpeed * 360f;
        transform.eulerAngles = angles;

		// The faster rate gets timer past 0.5 in about 0.33 s; after that it takes 2 s of real
		// time per unit of timer.
		if (timer <= 0.5f)
			timer += Time.deltaTime * 1.5f;
		else
			timer += Time.deltaTime * 0.5f;
        // A lifetime of 0 or less never expires.
        if (timer >= lifetime && lifetime > 0f)
        {
            Kill( false );
        }
	}
	void OnTriggerEnter (Collider other)
	{
		// Touches are ignored while timer is 0.3 or less, which is about 0.2 s after spawning at
		// the 1.5 rate.
		if (timer <= 0.3f)
			return;

		Rigidbody otherRigid = other.attachedRigidbody;
		if (otherRigid && otherRigid.tag == "Player")
		{
			// When the player has fewer coins than price, the pickup is destroyed as if timed out
			// and no effect is applied; nothing here deducts the price.
			if (GameMaster.i.numCoins < price) {
				Kill (false);
				return;
			}

			// SendMessage calls the named method on the player's rigidbody object. Speed passes
			// amount × 0.1 (10 becomes 1), Dash always passes 1, and Coin adds one coin through
			// GameMaster.
			switch (type)
			{
			case Powerup.PowerupType.Ammo:
				otherRigid.gameObject.SendMessage ("AddAmmo", amount);
				break;
			
			case Powerup.PowerupType.Speed:
				otherRigid.gameObject.SendMessage ("IncreaseSpeed", amount * 0.1f);
				break;
			
			case Powerup.PowerupType.QuadGun:
				otherRigid.gameObject.SendMessage ("GiveQuadGun", amount);
				break;
			
			case Powerup.PowerupType.TridentGun:
				otherRigid.gameObject.SendMessage ("GiveTridentGun", amount);
				break;
			
			case Powerup.PowerupType.GrenadeGun:
				otherRigid.gameObject.SendMessage ("GiveGrenadeGun", amount);
				break;
			
			case Powerup.PowerupType.NukeGun:
				otherRigid.gameObject.SendMessage ("GiveNuke", amount);
				break;
			case Powerup.PowerupType.Coin:
				GameMaster.i.AddCoin (1);
				break;
			case Powerup.PowerupType.Dash:
				otherRigid.gameObject.SendMessage ("IncreaseRecoil", 1f);
				break;
			
			case Powerup.PowerupType.DualGun:
				otherRigid.gameObject.SendMessage ("GiveDualGun", amount);
				break;
			}

			Kill (true);
		}
	}
	/// <summary>
	/// collected chooses the collect or time-up effect. Only a collected pickup posts its headline,
	/// and only when GameMaster exists and a game is in progress. The object is destroyed in both
	/// cases.
	/// </summary>
	public void Kill(bool collected)
	{
		//Create some sort of visual effect (a puff of smoke?)
		if (collected)
		{
			if (powerUpCollectEffect)
			{
				// LookRotation(up, forward) points the effect's forward axis straight up.
				Instantiate(powerUpCollectEffect, transform.position, Quaternion.LookRotation(Vector3.up, Vector3.forward));
			}
			if (GameMaster.i && headline.Length > 0)
			{
				if (GameMaster.i.gameInProgress && headline != string.Empty)
				{
					GameMaster.i.textScroll.SendHeadline("Breaking: " + headline, 5f, true);
				}
			}
		}
		else
		{
			if (powerUpTimeUpEffect)
			{
				Instantiate(powerUpTimeUpEffect, transform.position, Quaternion.LookRotation(Vector3.up, Vector3.forward));
			}
		}
        Destroy(gameObject);
	}
	
	public enum PowerupType
	{
		Ammo,
		Speed,
		QuadGun,
		TridentGun,
        GrenadeGun,
        NukeGun,
		Coin,
		Dash,
		DualGun
	}
}
