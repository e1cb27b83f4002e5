/*
 * Produces a fading Perlin-noise shake vector; CameraBehavior sums these over all objects tagged
 * Shake. Until the main camera's follow target is found or a second has passed, Update only keeps
 * looking and produces no shake. After that, the strength is reduced with distance from the target
 * inside radius, turned into noise on two axes and decayed each frame. autoDestruct removes the
 * object once the shake has faded or the target is outside the radius.
 */
using UnityEngine;

public class Shake : MonoBehaviour {

    [Header("Global")]
    public bool screenSpace;
    public bool requirePlayer;

    [Header("Properties")]
    public float shake; //intensity in radians
    public float radius;    //radius of influence of intensity
    public float frequency; //frequency of shaking
    public float decay; //decay speed of shake intensity
    public bool autoDestruct;

    private float startShake;
    [HideInInspector]
    public Vector3 shakeVector; //amount of rotation in radians

    private Transform camTarget;
    private float distance; //distance from camera target

    private float timer;
    void Awake()
    {
        startShake = shake;
    }
    void Start()
    {
        GameObject GO = Camera.main.gameObject; //camera target of the shake
        if (GO)
        {
            CameraBehavior CB = GO.GetComponent<CameraBehavior>();
            if (CB != null)
            {
                camTarget = CB.target;
            }
        }
        else
        {
            Destroy(this.gameObject);
        }
        timer = 0;
    }

    void OnEnable()
    {
        shake = startShake;
    }

    void Update()
    {
        float dt = Time.deltaTime;
        float time = Time.time;

        // Checked only for shakes with near-zero decay, which would otherwise last; with no Player
        // found after the first second, decay 4 lets the shake die out.
        if (decay <= 0.01f && requirePlayer && timer >= 1)
        {
            GameObject player = GameObject.FindWithTag("Player");
            if (player == null)
            {
                decay = 4;
            }
        }
        if (timer <= 1 && !camTarget)
        {
            if (!camTarget)
            {
                GameObject GO = Camera.main.gameObject; //camera target of the shake
                if (GO)
                {
                    CameraBehavior CB = GO.GetComponent<CameraBehavior>();
                    if (CB != null)
                    {
                        camTarget = CB.target;
                    }
                }
            }
            timer += dt;
            return;
        }
         
        // In screen space the distance stays 0, so the shake is at full strength wherever the
        // object is; in world space a missing target forces decay to 4.
        float distance = 0; //distance from camera target
        if (!screenSpace)
        {
            if (camTarget)
            {
                distance = Vector3.Distance(this.transform.position, camTarget.position) + 0.001f;
            }
            else
            {
                decay = 4;
            }
        }

        if (shake <= 0.01f)
        {
            if (autoDestruct)
            {
                Destroy(this.gameObject);
            }
            else
            {
                return;
            }
            
        }
        if (distance > radius && radius > 0 && autoDestruct)
        {
            Destroy(this.gameObject);
        }
        float usedShake = shake;
        if (radius > 0)
        {
            distance = Mathf.Clamp(distance, 0, radius);
            // For example, shake 0.5, radius 10 and a target 4 away give a usedShake of 0.3.
            usedShake =  Mathf.Lerp(shake, 0, Mathf.Clamp(distance / radius, 0, 1));
        }
        // Perlin output centers near 0.5, so subtracting 0.5 gives noise around zero; x and y are
        // sampled along different axes so they don't move together.
        shakeVector = new Vector3((Mathf.PerlinNoise(time * frequency, 0) - 0.5f) * usedShake , (Mathf.PerlinNoise(0, time * frequency) - 0.5f ) * usedShake, 0);

        // Lerping by decay × dt gives a roughly exponential falloff; decay 4 at 60 fps takes off
        // about 6.7% per frame.
        shake = Mathf.Lerp(shake, 0, decay * dt);
        timer += dt;
    }
}
