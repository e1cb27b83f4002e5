/*
 * Sets out a ring of bullet copies around a chamber, turns the chamber after each shot or reload,
 * and spawns projectiles from every spawn point. Fire and Reload reset timer and startRotation,
 * and Update reads both each frame to ease the chamber one step on. Fire returns a recoil
 * direction worked out only from how the spawn points are turned.
 */
using UnityEngine;

public class Gun : MonoBehaviour
{
	public enum Type { Regular = 0, Trident = 1, Quad = 2, Grenade = 3, Nuke = 4, None = 5, Dual = 6 }
	public Type type;
	public Transform projectile;
	public Transform[] projectileSpawnPoints;
	public GameObject[] muzzleFlashes;
	public Transform chamber;
	public Transform bullet;
	private Transform[] bullets;
	public int chamberMax = 6;

	private Vector3 wantedEuler;
	private float timer;
	private float startRotation;
	private float increment;

	void Start ()
	{
		// Index 0 is the bullet already in the scene. Each copy keeps its distance from the parent
		// but sits i steps of 360/chamberMax degrees round the XZ plane, so with chamberMax 6 they
		// fall every 60 degrees.
		bullets = new Transform[chamberMax];
		bullets[0] = bullet;
		float distance = (bullet.transform.localPosition).magnitude;
		Vector3 offset = new Vector3(distance * Mathf.Cos(0f * Mathf.Deg2Rad), 0f, distance * Mathf.Sin(0f * Mathf.Deg2Rad));
		bullet.localPosition = offset;
		for(int i = 1; i < chamberMax; i++)
		{
			float angle = Mathf.Deg2Rad * (360f/chamberMax) * i;
			offset = new Vector3(distance * Mathf.Cos(angle), 0f, distance * Mathf.Sin(angle));
			bullets[i] = Instantiate(bullet, offset, Quaternion.identity) as Transform;
			bullets[i].parent = bullet.parent;
			bullets[i].localPosition = offset;
			bullets[i].localEulerAngles = Vector3.zero;
			bullets[i].localScale = bullet.localScale;
		}
		// Update multiplies timer by 4, so after a reset the easing input reaches 1 after a
		// quarter second; starting at 1 gives it 4 at load instead of 0.
		timer = 1f;
		increment = 360f / chamberMax;
		startRotation = -increment;
	}

	void Update ()
	{
		Vector3 euler = chamber.localEulerAngles;
		// The chamber turns one increment on from startRotation as the eased value runs, and
		// setting timer to 0 starts the turn again.
		euler.y = startRotation + increment * Tweaser.easeOutBack(timer * 4f);
		chamber.localEulerAngles = euler;
		timer += Time.deltaTime;
	}

	public BlockController.Direction Fire(int ammo)
	{
		if(!projectile)
		{
			return BlockController.Direction.None;
		}
		timer = 0f;
		foreach(GameObject muzzleFlash in muzzleFlashes)
		{
			muzzleFlash.SetActive(false);
			muzzleFlash.SetActive(true);
		}
		if(chamber)
		{
			wantedEuler = chamber.localEulerAngles;
			startRotation = wantedEuler.y;
			wantedEuler.y = increment * ((chamberMax) - Mathf.Min(ammo, chamberMax));
			// ammo must lie between 0 and chamberMax-1 for this index to stay in range; with
			// chamberMax 6, ammo 5 hides bullet 0 and ammo 0 hides bullet 5.
			bullets[(chamberMax-1) - ammo].gameObject.SetActive(false);
		}
		foreach(Transform point in projectileSpawnPoints)
		{
			Vector3 wantedDirection = point.TransformDirection(Vector3.forward);
			Vector3 tempUpDirection = point.TransformDirection(Vector3.up);
			float dotUpUp = Vector3.Dot(tempUpDirection, Vector3.up);
			Quaternion rotation = Quaternion.LookRotation(tempUpDirection, Vector3.up);
			// Projectiles fly along the point's local up. When that is within about 25 degrees of
			// world up, forward becomes the up hint and the spawned Projectile components are
			// switched off.
			if(dotUpUp > 0.9f)
			{
				rotation = Quaternion.LookRotation(tempUpDirection, wantedDirection);
			}
			Transform temp = Instantiate(projectile, point.position, rotation) as Transform;
			if(dotUpUp > 0.9f)
			{
				Projectile proj = temp.gameObject.GetComponent<Projectile>();
				if(proj)
				{
					proj.isActive = false;
				}
				Projectile[] children = temp.gameObject.GetComponentsInChildren<Projectile>();
				foreach(Projectile child in children)
				{
					child.isActive = false;
				}
			}
			if(GameMaster.i)
			{
				GameMaster.i.numberOfShotsFired++;
				temp.parent = GameMaster.i.transform;
			}
		}
		return CalculateRecoilDirection();
	}

	public BlockController.Direction CalculateRecoilDirection()
	{
		BlockController.Direction dir = BlockController.Direction.None;
		Vector3 direction = Vector3.zero;
		foreach(Transform point in projectileSpawnPoints)
		{
			Vector3 tempUpDirection = point.TransformDirection(Vector3.up);
			// A barrel aimed almost straight down forces a downward total. Otherwise the up
			// directions add, so opposed barrels cancel below 0.5 and give None.
			if(Vector3.Dot(tempUpDirection, Vector3.down) >= 0.9f)
			{
				direction = Vector3.down;
				break;
			}
			direction += tempUpDirection;
		}
		// The largest axis sets the direction, opposite to its sign: one barrel along +x gives
		// Left, one pointing down gives Up, and ties give None.
		if(direction.magnitude <= 0.5f)
		{
			dir = BlockController.Direction.None;
		}
		else if(Mathf.Abs(direction.x) > Mathf.Abs(direction.y) && Mathf.Abs(direction.x) > Mathf.Abs(direction.z))
		{
			if(direction.x < 0)
				dir = BlockController.Direction.Right;
			else
				dir = BlockController.Direction.Left;
		}
		else if(Mathf.Abs(direction.y) > Mathf.Abs(direction.x) && Mathf.Abs(direction.y) > Mathf.Abs(direction.z))
		{
			if(direction.y < 0)
				dir = BlockController.Direction.Up;
			else
				dir = BlockController.Direction.Down;
		}
		else if(Mathf.Abs(direction.z) > Mathf.Abs(direction.x) && Mathf.Abs(direction.z) > Mathf.Abs(direction.y))
		{
			if(direction.z < 0)
				dir = BlockController.Direction.Forward;
			else
				dir = BlockController.Direction.Back;
		}
		else
		{
			dir = BlockController.Direction.None;
		}
		return dir;
	}

	public void Reload()
	{
		timer = 0f;
		Vector3 euler = chamber.localEulerAngles;
		// From one increment back, the chamber turns into its start position.
		euler.y = -increment;
		startRotation = euler.y;
		foreach(Transform bullet in bullets)
		{
			bullet.gameObject.SetActive(true);
		}
	}
}
