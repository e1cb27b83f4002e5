using UnityEngine;

public class SpawnPrefab : MonoBehaviour {

	public Transform prefab;
	public enum ParentType {
		None, // Spawns in as flat object
		Self, // Child of spawning object
		Flat // Child of spawning object's parent (or flat spawn if no parent)
	}
	public ParentType parentTo;

	public bool useTransformPosition = true; // Spawns at spawning object's position in world space
	public bool useTransformRotation = true;
	public bool spawnOnStart = true;

	/// <summary>
	/// This runs on every enable, not only the first.
	/// </summary>
	void OnEnable () {
		// Safety measure so that this doesn't run after this script is destroyed
		if (!spawnOnStart) {
			spawnOnStart = true;
			return;
		}

		if (!prefab)
			return;
		Transform spawned;
		if (useTransformPosition && useTransformRotation) {
			spawned = Instantiate(prefab, transform.position, transform.rotation) as Transform;
		} else if (useTransformRotation) {
			spawned = Instantiate(prefab, prefab.position, transform.rotation) as Transform;
		} else if (useTransformPosition) {
			spawned = Instantiate(prefab, transform.position, Quaternion.identity) as Transform;
		} else {
			spawned = Instantiate(prefab);
		}

		switch (parentTo) {
			case ParentType.None:
				break;
			case ParentType.Self:
				spawned.parent = transform;
				break;
			case ParentType.Flat:
				Transform parentTo = transform.parent;
				// If this object has no parent, the spawned object ends up at the scene root.
				if (parentTo != spawned.parent) {
					spawned.parent = parentTo;
				}
				break;
		}
	}
}
