/*
 * Orbits this object about the world up axis through where Target stood at Start, at Speed degrees
 * per second.
 */
using UnityEngine;

public class RotateAround : MonoBehaviour {
    public Transform Target;
    protected Vector3 m_TargetPosition;
    public float Speed = 1f;

    // Use this for initialization
    void Start () {
        m_TargetPosition = Target.position;
    }

    void Update()
    {
        transform.RotateAround(m_TargetPosition, Vector3.up, Time.deltaTime * Speed);
    }
}
