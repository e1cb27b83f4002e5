/*
 * A singleton that decides which pickups drop when something dies, and places store fronts. Awake
 * registers the instance and schedules CheckForAmmoDrop every second after 10 s. Start rescales
 * the per-type weights to sum to 1, which the weighted pick in SpawnPowerup(Transform) relies on.
 * That method branches on the dead object's tag and the remaining enemy count, and each drop goes
 * through SpawnPowerup(type, position), which snaps it to a cell and parents it under GameMaster.
 * Stores come from SpawnStore, either directly or through SpawnStoreNearPosition, which first
 * picks a spot clear of walls.
 */
using UnityEngine;
using System.Collections.Generic;
using PowerupType = Powerup.PowerupType;

public class PowerupManager : MonoBehaviour 
{

    /// <summary>
    /// Set in Awake; if several instances exist, the last one to wake wins.
    /// </summary>
    public static PowerupManager i;

    /// <summary>
    /// Chance that an ordinary death drops anything at all. It is used as is and is not rescaled
    /// with the per-type weights.
    /// </summary>
    public float powerupChance;
    /// <summary>
    /// Relative weights up to this point; Start divides each by the sum of all nine.
    /// </summary>
    public float ammoChance;
    public float speedChance;
    public float quadChance;
    public float tridentChance;
    public float grenadeChance;
    public float nukeChance;
    public float coinChance;
    public float dashChance;
	public float dualChance;
    public Transform ammoPowerup;
    public Transform speedPowerup;
    public Transform quadGunPowerup;
    public Transform tridentGunPowerup;
    public Transform grenadeGunPowerup;
    public Transform nukePowerup;
    public Transform coinPowerup;
    public Transform dashPowerup;
	public Transform dualPowerup;

    public Transform storeFront;

	public int waveCompleteMin;
	public int waveCompleteMax;
	public bool gunOnWaveComplete;
	public int civilianKillMin;
	public int civilianKillMax;
	public bool storeOnWaveComplete = true;
	public bool autoAmmoSupply;
	public Vector2 ammoDropTimeRange;
	public bool spawnAmmoIfNone = true;
	public bool spawnStoreIfNoAmmo = true;

    public GameObject confettiExplosion;
    public GameObject civilianExplosion;

	/// <summary>
	/// Zero-ammo ticks needed before CheckForAmmoDrop acts. It is redrawn from ammoDropTimeRange
	/// each time it fires.
	/// </summary>
	public float timeToSpawn;
	/// <summary>
	/// Counts CheckForAmmoDrop calls made while ammo is zero, so one step per second.
	/// </summary>
	public float ammoTimer;

    private PlayerBlock player;

    void Awake()
    {
        i = this;

        timeToSpawn = Random.Range(ammoDropTimeRange.x, ammoDropTimeRange.y);
        // First call after 10 s, then every second.
        InvokeRepeating("CheckForAmmoDrop", 10f, 1f);
    }

    void Start()
    {
		float total = ammoChance + speedChance + quadChance + tridentChance + grenadeChance + nukeChance + coinChance + dashChance + dualChance;
		// The 0.001 floor avoids dividing by zero, and all-zero weights stay zero. For example,
		// weights 3 and 1 become 0.75 and 0.25.
		float divider = 1f / Mathf.Max(total, 0.001f);
		ammoChance *= divider;
		speedChance *= divider;
		quadChance *= divider;
		tridentChance *= divider;
		grenadeChance *= divider;
		nukeChance *= divider;
		coinChance *= divider;
		dashChance *= divider;
		dualChance *= divider;
    }

    public void SpawnPowerup(Transform deadTransform)
    {
		//Failsafe if the game ends before the player is destroyed
		if (GameMaster.i && !player)
		{
			player = GameMaster.i.player;
			if (!player)
				return;
		}
		// Player deaths drop nothing.
		if (deadTransform.tag == "Player")
			return;

        Powerup.PowerupType type = Powerup.PowerupType.Ammo;
        bool spawn = false;
		int n = 0;

        // The last enemy dying counts as wave completion.
        if (EnemyManager.i.numEnemies == 0 && deadTransform.tag == "Enemy")
        {
            float rand = 0f;
			// The count is drawn once; the integer Random.Range excludes its maximum.
			int count = Random.Range(waveCompleteMin, waveCompleteMax);
			for (n = 0; n < count; n++)
			{
				rand = Random.value;
				// The first item may be ammo or a gun instead of a coin: 50% Ammo, then about
				// 16.6% each of DualGun, TridentGun and QuadGun. It is spawned after the loop
				// through the spawn flag, and a count of 0 drops nothing here.
				if (n == 0 && (gunOnWaveComplete || player.ammo <= 0))
				{
					spawn = true;
					if (rand <= 0.5f)
						type = PowerupType.Ammo;
					else if (rand <= 0.666f)
						type = PowerupType.DualGun;
					else if (rand <= 0.833f)
						type = PowerupType.TridentGun;
					else
						type = PowerupType.QuadGun;
					continue;
				}
				//All other coins
				SpawnPowerup (Powerup.PowerupType.Coin, deadTransform.position);
			}

            if (storeOnWaveComplete)
            {
                SpawnStore(deadTransform.position);
            }

			if (confettiExplosion)
		    {
			    Instantiate (confettiExplosion, deadTransform.position, Quaternion.LookRotation (Vector3.up, Vector3.forward));
		    }
        }
		else if (deadTransform.tag == "Civilian")
		{
			// Civilian deaths drop only coins, from civilianKillMin up to civilianKillMax − 1 of
			// them.
			spawn = false;
			int count = Random.Range(civilianKillMin, civilianKillMax);
			for (n = 0; n < count; n++)
			{
				SpawnPowerup (Powerup.PowerupType.Coin, deadTransform.position);
			}

			if (civilianExplosion)
			{
				Instantiate (civilianExplosion, deadTransform.position, Quaternion.LookRotation (Vector3.up, Vector3.forward));
			}
		}
		//Has no ammo and should spawn ammo
		else if (player.ammo <= 0 && spawnAmmoIfNone)
		{
			type = PowerupType.Ammo;
			spawn = true;
		}
        else if (Random.value <= powerupChance)
        {
			// Walks cumulative thresholds of the normalized weights. With ammo 0.4 and speed 0.1,
			// a rand of 0.45 picks Speed. If no threshold matches, type keeps its Ammo default.
			float rand = Random.value;
			if (rand <= ammoChance)
			{
				type = PowerupType.Ammo;
			}
			else if (rand <= ammoChance + speedChance)
			{
				type = PowerupType.Speed;
			}
			else if (rand <= ammoChance + speedChance + quadChance)
			{
				type = PowerupType.QuadGun;
			}
			else if (rand <= ammoChance + speedChance + quadChance + tridentChance)
			{
				type = PowerupType.TridentGun;
			}
			else if (rand <= ammoChance + speedChance + quadChance + tridentChance + grenadeChance)
			{
				type = PowerupType.GrenadeGun;
			}
			else if (rand <= ammoChance + speedChance + quadChance + tridentChance + grenadeChance + nukeChance)
			{
				type = PowerupType.NukeGun;
			}
			else if (rand <= ammoChance + speedChance + quadChance + tridentChance + grenadeChance + nukeChance + coinChance)
			{
				type = PowerupType.Coin;
			}
			else if (rand <= ammoChance + speedChance + quadChance + tridentChance + grenadeChance + nukeChance + coinChance + dashChance)
			{
				type = PowerupType.Dash;
			}
			else if (rand <= ammoChance + speedChance + quadChance + tridentChance + grenadeChance + nukeChance + coinChance + dashChance + dualChance)
			{
				type = PowerupType.DualGun;
			}
            spawn = true;
        }
        if(spawn)
            SpawnPowerup(type, deadTransform.position);
    }

    public void SpawnPowerup(Powerup.PowerupType powerupType, Vector3 position)
    {
        Quaternion rotation = Quaternion.identity;
        Transform powerupTransform = null;

        // Rounds, then offsets x by +0.5 and z by −0.5: (2.4, y, 3.6) becomes (2.5, 0.5, 3.5).
        position.x = Mathf.Round(position.x) + 0.5f;
        position.y = 0.5f;
        position.z = Mathf.Round(position.z) - 0.5f;
        switch (powerupType)
        {
            case PowerupType.Ammo:
                // Ammo, Dash and DualGun tilt −35 degrees about x; the other types spawn upright.
                rotation.eulerAngles = new Vector3(-35f, 0f, 0f);
                powerupTransform = ammoPowerup;
                break;
            case PowerupType.Speed:
                rotation.eulerAngles = new Vector3(0f, 0f, 0f);
                powerupTransform = speedPowerup;
                break;
            case PowerupType.QuadGun:
                rotation.eulerAngles = new Vector3(0f, 0f, 0f);
                powerupTransform = quadGunPowerup;
                break;
            case PowerupType.TridentGun:
                rotation.eulerAngles = new Vector3(0f, 0f, 0f);
                powerupTransform = tridentGunPowerup;
                break;
            case PowerupType.GrenadeGun:
                rotation.eulerAngles = new Vector3(0f, 0f, 0f);
                powerupTransform = grenadeGunPowerup;
                break;
            case PowerupType.NukeGun:
                rotation.eulerAngles = new Vector3(0f, 0f, 0f);
                powerupTransform = nukePowerup;
                break;
            case PowerupType.Coin:
                rotation.eulerAngles = new Vector3(0f, 0f, 0f);
                powerupTransform = coinPowerup;
                break;
            case PowerupType.Dash:
                rotation.eulerAngles = new Vector3(-35f, 0f, 0f);
                powerupTransform = dashPowerup;
                break;
            case PowerupType.DualGun:
                rotation.eulerAngles = new Vector3(-35f, 0f, 0f);
                powerupTransform = dualPowerup;
                break;
            default:
                break;
        }
        Transform newTransform = null;
        // A type with no prefab assigned spawns nothing.
        if (powerupTransform)
        {
            newTransform = Instantiate(powerupTransform, position, rotation) as Transform;
            newTransform.parent = GameMaster.i.transform;
        }
    }

	void CheckForAmmoDrop()
	{
		if (GameMaster.i && GameMaster.i.player)
		{
			// Counting only runs at exactly zero ammo; any other count resets it below.
			if (GameMaster.i.player.ammo == 0)
			{
				// With timeToSpawn 5.3 the counter steps from 0 to 6, so the drop fires on the
				// seventh consecutive zero-ammo tick.
				if (ammoTimer >= timeToSpawn)
				{
					ammoTimer = 0;
					timeToSpawn = Random.Range(ammoDropTimeRange.x, ammoDropTimeRange.y);

					if (autoAmmoSupply) {
						SpawnPowerup (Powerup.PowerupType.Ammo, GameMaster.i.player.transform.position + new Vector3 (0.5f, 0.5f, 1.5f));
					}
                    if (spawnStoreIfNoAmmo)
                    {
                        // FindWithTag returns one StoreTile object, which is destroyed before a
                        // new store is placed near the player, so repeated firings replace a store
                        // rather than pile them up.
                        GameObject storeobj = GameObject.FindWithTag("StoreTile");
                        if (storeobj)
                        {
                            Debug.Log("Store found, destroying");
                            Destroy(storeobj);
                        }
                        SpawnStoreNearPosition(GameMaster.i.player.transform.position);
                    }
				}
				else
				{
					ammoTimer++;
				}
			}
			else
			{
				ammoTimer = 0;
			}
		}
	}

	/// <summary>
	/// Picks one of eight compass directions with no wall within maxDist (any of them when walls lie
	/// in all eight), then pulls the point back half a unit short of any hit on the straight path.
	/// attempt only gates the clamp and the warning, and callers here pass 0.
	/// </summary>
	Vector3 GetRandomPositionAroundTransform(Vector3 position, int attempt)
	{
        // Also the throw length: a free direction times 3 to 6 units.
        float maxDist = Random.Range(3f, 6f);
		int layerMask = (1 << 9) | (1 << 12);
		Vector3 forward = Vector3.forward;
		Vector3 forwardRight = new Vector3(1, 0, 1).normalized;
		Vector3 right = Vector3.right;
		Vector3 backRight = new Vector3(1, 0, -1).normalized;
		Vector3 back = Vector3.back;
		Vector3 backLeft = new Vector3(-1, 0, -1).normalized;
		Vector3 left = Vector3.left;
		Vector3 forwardLeft = new Vector3(-1, 0, 1).normalized;
		Vector3[] directions = new Vector3[] { forward, forwardRight, right, backRight, back, backLeft, left, forwardLeft };

		List<Vector3> goodPositions = new List<Vector3>();
		for (int k = 0; k < directions.Length; k++)
		{
			RaycastHit hit;
			// Cast from half a unit up with a small sideways nudge; any hit within maxDist rules
			// that direction out.
			if (Physics.Raycast(position + new Vector3(0.01f, 0.5f, -0.01f), directions[k], out hit, maxDist, layerMask))
			{
				continue;
			}
			goodPositions.Add(directions[k]);
		}
		if (goodPositions.Count == 0)
		{
			goodPositions.AddRange(directions);
		}
		// For example, forwardRight × 4 is (2.83, 0, 2.83), which rounds to (3, 0, 3).
		Vector3 randomPosition = goodPositions[Random.Range(0, goodPositions.Count)] * maxDist;
		randomPosition.x = Mathf.Round(randomPosition.x);
		randomPosition.z = Mathf.Round(randomPosition.z);
		randomPosition = position + randomPosition;
		randomPosition.y = 0;
		Vector3 distFromStart = randomPosition - position;
		distFromStart.y = 0;
		RaycastHit pathHit;
		if (Physics.Raycast(position + new Vector3(0.1f, 0.5f, -0.1f), distFromStart.normalized, out pathHit, distFromStart.magnitude, layerMask) && attempt < 11)
		{
			// Shortens the offset to half a unit before the hit: a hit at 2.2 leaves length 1.7
			// along the same heading, which is then rounded to whole units.
			randomPosition = position + Vector3.ClampMagnitude(distFromStart, Mathf.Max(0f, pathHit.distance - 0.5f));
			randomPosition.x = Mathf.Round(randomPosition.x);
			randomPosition.z = Mathf.Round(randomPosition.z);
			randomPosition.y = 0;
		}
		if (attempt >= 11)
		{
			Debug.LogWarning("Good position not found, placing in last position");
		}
		return randomPosition;
	}

    public void SpawnStoreNearPosition(Vector3 position)
    {
        if (GameMaster.i.debug)
        {
            Debug.Log("Spawning store");
        }
        // Attempt 0 means the pull-back clamp always applies and no warning is logged.
        Vector3 randomPosition = GetRandomPositionAroundTransform(position, 0);
        SpawnStore(randomPosition);
    }

	public void SpawnStore(Vector3 position)
	{
		//Get the normal of the floor
		Vector3 floorNormal = Vector3.up;
        //Get the forward vector of the camera
        Vector3 cameraForward = Camera.main.transform.TransformDirection(Vector3.back);
        // cameraForward actually holds the camera's back direction flattened onto the floor.
        cameraForward.y = 0f;
        cameraForward = cameraForward.normalized;
        //Find the cross product of the two
        Vector3 wantedDirection = Vector3.Cross(cameraForward, floorNormal);
		// The cross product of a horizontal vector with up is horizontal and perpendicular to it.
		wantedDirection.y = 0;
        // Snaps to the dominant axis as a unit step: (0.8, 0, −0.6) becomes (1, 0, 0). When |x|
        // equals |z|, the diagonal is kept.
        if(Mathf.Abs(wantedDirection.x) > Mathf.Abs(wantedDirection.z))
        {
            wantedDirection.z = 0f;
            wantedDirection.x = wantedDirection.x / Mathf.Abs(wantedDirection.x);
        }
        else if (Mathf.Abs(wantedDirection.z) > Mathf.Abs(wantedDirection.x))
        {
            wantedDirection.z = wantedDirection.z / Mathf.Abs(wantedDirection.z);
            wantedDirection.x = 0f;
        }
        position.y = 0.01f;

		// Probe point half a unit along wantedDirection, half a unit up and half a unit along
		// cameraForward from the floor spot.
		Vector3 midRaycastPoint = position + wantedDirection * 0.5f + floorNormal * 0.5f + cameraForward * 0.5f;
		position.y = 0.01f;

		int wallMask = (1 << 9) | (1 << 12);
		// Each of the four 1.75-unit casts moves the store one unit away from a wall on that side;
		// walls on both opposite sides cancel out.
		if (Physics.Raycast(midRaycastPoint, Vector3.left, 1.75f, wallMask))
		{
            Debug.Log("Moving right");
			position += Vector3.right;
		}
		if (Physics.Raycast(midRaycastPoint, Vector3.right, 1.75f, wallMask))
		{
            Debug.Log("Moving left");
			position += Vector3.left;
		}
		if (Physics.Raycast(midRaycastPoint, Vector3.forward, 1.75f, wallMask))
		{
            Debug.Log("Moving back");
			position += Vector3.back;
		}
		if (Physics.Raycast(midRaycastPoint, Vector3.back, 1.75f, wallMask))
		{
            Debug.Log("Moving forward");
			position += Vector3.forward;
		}

		// The store faces wantedDirection with the floor normal as up, and is parented under
		// GameMaster.
		Transform storeTransform = Instantiate(storeFront, position, Quaternion.LookRotation(wantedDirection, floorNormal)) as Transform;
        storeTransform.parent = GameMaster.i.transform;
	}

}
