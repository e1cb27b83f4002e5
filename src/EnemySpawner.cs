using UnityEngine;

/// <summary>
/// An area of the level that enemies spawn in and roam between. The area is a box centred on the
/// transform and sized by its scale.
/// </summary>
public class EnemySpawner : MonoBehaviour {

	/// <summary>
	/// A random point inside the area, at the area's own height.
	/// </summary>
	public Vector3 RandomPointInBounds(){
		Vector3 size = transform.lossyScale;
		return transform.position + new Vector3(Random.Range(-0.5f, 0.5f) * size.x, 0, Random.Range(-0.5f, 0.5f) * size.z);
	}
}
