/*
 * Drives a follow camera that orbits a target. Update turns stick or touch input into an orbit
 * angle and height, and LateUpdate places and aims the camera, adds the summed shake and eases
 * field of view and focal depth. Three repeating invokes set the goals that LateUpdate eases
 * toward: a zoom from the nearest tagged enemy, a focus onto the target and the averaged position
 * of tagged blocks. SetTarget and Reset clear the target; SnapToWantedTarget sets the new one
 * after a delay and restores the zoom and focus defaults. While GameMaster.i.isPaused is set,
 * Update and LateUpdate return at once, so the camera holds still.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.ImageEffects;
using System.Linq;
using System.Collections.Generic;

public class CameraBehavior : MonoBehaviour {

    public bool debugMode;
    public Transform target;
    public float horizontalSensitivity = 1;
    public float verticalSensitivity = 1;
    public float followDamp = 1;
    public float lookDamp = 1;
    public float frequency;
    public float rotateDamp = 1;
    public Vector3 offset;
    public float distance;
    public Vector3 lookOffset;
    public bool controlEnabled;

    /// <summary>
    /// Blend from the target (0) toward the averaged block center (1) in CalculateTransformation;
    /// it is not clamped, so values outside 0..1 overshoot or pull away.
    /// </summary>
    public float favorGroup = 0;

    /// <summary>
    /// Orbit angle in radians around the followed point; it is not wrapped here, so steady input
    /// can take it past 2π.
    /// </summary>
    private float offsetRotation;
    /// <summary>
    /// Y part of the orbit direction, clamped to 0.9..4 each LateUpdate; the direction is
    /// normalized before use, so this sets the elevation angle, not a height in meters.
    /// </summary>
    private float verticalOffset;

    /// <summary>
    /// Two smoothed copies of the followed point: the first sets where the camera sits and the
    /// second where it looks, so followDamp and lookDamp can lag differently.
    /// </summary>
    private Vector3 dampenedTargetPosition;
    private Vector3 dampenedTargetRotationPosition;
    private Vector3 shake;

    /// <summary>
    /// Last known target position; it is kept while target is null, so the camera goes on framing
    /// that point.
    /// </summary>
    private Vector3 targetPosition;

    private DepthOfField dof;
    private PostProcess postProcess;
    private UltimateBloom bloom;
    private NoiseAndScratches noise;
    private VignetteAndChromaticAberration vignette;

    public Vector2 focusTimeRange;
    /// <summary>
    /// Focus tween state: LateUpdate eases focalDepth from startFocus to wantedFocus over focusTime
    /// seconds while focusTimer counts up from zero.
    /// </summary>
    private float focusTimer;
    private float focusTime;
    private float wantedFocus; //meters
    private float startFocus;

    public Vector2 zoomTimeRange;
    public float farDistance;
    public float midDistance;
    public float closeDistance;
    public float farZoom;
    public float midZoom;
    public float closeZoom;
    /// <summary>
    /// Zoom tween state, eased like focus but with an ease curve that CalculateZoom picks at
    /// random.
    /// </summary>
    private Tweaser.EaseType zoomEaseType;
    private float wantedZoom; //field of view
    private float startZoom;
    private float zoomTimer;
    private float zoomTime;

    private Camera _camera;

    private EffectsManager effectsManager;

    private GameObject[] blocks;
    private Vector3 wantedBlockCenter;

    public Vector3 blockCenter;

    // Use this for initialization
    void Start()
    {
        dof = this.gameObject.GetComponent<DepthOfField>();
        bloom = this.gameObject.GetComponent<UltimateBloom>();
        GameObject GO = GameObject.FindWithTag("UICamera");
        noise = GO.GetComponent<NoiseAndScratches>();
        vignette = GO.GetComponent<VignetteAndChromaticAberration>();
        postProcess = this.gameObject.GetComponent<PostProcess>();
        _camera = this.gameObject.GetComponent<Camera>();

        // The inspector offset's y becomes the starting height, and offset is rebuilt as a
        // direction at angle 0.
        verticalOffset = offset.y;
        offsetRotation = 0;

        if (target)
        {
            dampenedTargetPosition = target.position;
            dampenedTargetRotationPosition = target.position;
            offset = new Vector3(Mathf.Cos(offsetRotation), verticalOffset, Mathf.Sin(offsetRotation));
        }

        wantedZoom = farZoom;
        startZoom = farZoom;

        startFocus = distance;
        wantedFocus = distance;

        this.zoomEaseType = Tweaser.EaseType.EaseOutBack;

        // Staggered starts of 4.3 s, 5.3 s and 5 s, repeating every 3 s, 0.7 s and 5 s; the
        // methods are called by name, so renaming them breaks these calls without a compile error.
        InvokeRepeating("CalculateZoom", 4.3f, 3);
        InvokeRepeating("FocusPull", 5.3f, 0.7f);
        InvokeRepeating("CalculateBlockOffset", 5, 5);

        effectsManager = this.gameObject.GetComponent<EffectsManager>();

        wantedBlockCenter = Vector3.zero;
    }

    void Update()
    {
        if (GameMaster.i && GameMaster.i.isPaused)
        {
            return;
        }
        if (debugMode)    //Temporary code for debug mode to allow toggling of post-processing
        {
            if (Input.GetKeyDown("1"))
            {
                // Keys 1 to 4 flip depth of field, bloom, noise and vignette; the last two are on
                // the UI camera found in Start.
                if (dof.enabled)
                {
                    dof.enabled = false;
                }
                else
                {
                    dof.enabled = true;
                }
            }
            if (Input.GetKeyDown("2"))
            {
                if (bloom.enabled)
                {
                    bloom.enabled = false;
                }
                else
                {
                    bloom.enabled = true;
                }
            }
            if (Input.GetKeyDown("3"))
            {
                if (noise.enabled)
                {
                    noise.enabled = false;
                }
                else
                {
                    noise.enabled = true;
                }
            }
            if (Input.GetKeyDown("4"))
            {
                if (vignette.enabled)
                {
                    vignette.enabled = false;
                }
                else
                {
                    vignette.enabled = true;
                }
            }
        }

        if (controlEnabled)
        {
            float h2 = cInput.GetAxisRaw("RHorizontal");
            float v2 = cInput.GetAxisRaw("RVertical");
            // Stick values within ±0.2 count as a dead zone and are replaced by the
            // TouchController.i value, so either source can steer; a stick at 0.1 with touch at
            // 0.6 turns at 0.6.
            if (Mathf.Abs(h2) <= 0.2f)
            {
                h2 = TouchController.i.h2;
            }
            if (Mathf.Abs(v2) <= 0.2f)
            {
                v2 = TouchController.i.v2;
            }
            // Scaled by frame time, so sensitivity is the change per second at full deflection.
            offsetRotation += h2 * Time.deltaTime * horizontalSensitivity;
            verticalOffset += v2 * Time.deltaTime * verticalSensitivity;
        }
        // Two slow sines multiplied give a small drift of at most 0.001 per frame, so the height
        // is never exactly still.
        verticalOffset += Mathf.Sin((Time.time * 0.11f)) * Mathf.Sin((Time.time * 0.29f)) * 0.001f;  
    }

    void LateUpdate()
    {
        if (GameMaster.i && GameMaster.i.isPaused)
        {
            return;
        }
        // Shake is worked out first so that this frame's rotation includes it.
        CalculateShake();
        CalculateTransformation();

        // Max keeps a zero zoomTime from dividing by zero; for example, zoomTimer 0.5 over
        // zoomTime 2 gives progress 0.25 from startZoom toward wantedZoom.
        float val = Tweaser.ease(zoomTimer / Mathf.Max(zoomTime, 0.0001f), zoomEaseType);
        _camera.fieldOfView = startZoom + (wantedZoom - startZoom) * (val);
        zoomTimer += Time.deltaTime;

        // Focus always uses the ease-out-back curve, whatever zoom curve was picked.
        val = Tweaser.easeOutBack(focusTimer / Mathf.Max(focusTime, 0.0001f));
        postProcess.focalDepth = startFocus + (wantedFocus - startFocus) * (val);
        focusTimer += Time.deltaTime;
    }

    public void CalculateShake()
    {
        shake = Vector3.zero;
        GameObject[] shakes = GameObject.FindGameObjectsWithTag("Shake");
        foreach (GameObject GO in shakes)
        {
            Shake shaker = GO.GetComponent<Shake>();
            if (shaker)
            {
                shake += shaker.shakeVector;
            }
        }
        // Every shaker's vector is summed and the total is clamped to a length of 6, so stacked
        // shakes stay bounded.
        shake = Vector3.ClampMagnitude(shake, 6);
    }

    public void SetTarget(Transform newTarget)
    {
        this.effectsManager.PlayEvent(EffectsManager.FXEvent.Action1);
        // With the target cleared, the camera keeps holding at the last targetPosition for the
        // one-second delay before SnapToWantedTarget sets the new target.
        target = null;
        StartCoroutine(SnapToWantedTarget(newTarget, 1));
    }

    IEnumerator SnapToWantedTarget(Transform wantedTarget, float delay)
    {
        yield return new WaitForSeconds(delay);
        target = wantedTarget;
        if (target)
        {
            // The smoothed positions are set straight to the new target, so the camera jumps to it
            // instead of gliding there.
            dampenedTargetPosition = target.position;
            dampenedTargetRotationPosition = target.position;
            offset = new Vector3(Mathf.Cos(offsetRotation), verticalOffset, Mathf.Sin(offsetRotation));
        }
        wantedZoom = farZoom;
        startZoom = farZoom;

        startFocus = distance;
        wantedFocus = distance;

        // With a target, offset was just rebuilt from verticalOffset, so the height stays the
        // same; without one, the height comes from the current smoothed offset.
        verticalOffset = offset.y;
        offsetRotation = 0;
    }

    void CalculateZoom()
    {
        if (!target)
        {
            return;
        }
        GameObject[] enemyObjects = GameObject.FindGameObjectsWithTag("Enemy");
        // Starting the search at farDistance means enemies beyond it leave the zoom at farZoom;
        // with closeDistance 5, midDistance 15 and the nearest enemy at 10, wantedZoom becomes
        // midZoom.
        float enemiesDistance = farDistance;
        wantedZoom = farZoom;
        foreach (GameObject enemy in enemyObjects)
        {
            float enemyDistance = Vector3.Distance(enemy.transform.position, target.transform.position);
            if (enemyDistance <= enemiesDistance)
            {
                enemiesDistance = enemyDistance;
            } 
        }
        if (enemiesDistance <= closeDistance)
        {
            wantedZoom = closeZoom;
        }
        else if (enemiesDistance <= midDistance)
        {
            wantedZoom = midZoom;
        }
        // Each call restarts the tween from the current field of view, so every new goal blends
        // from wherever the last one left off.
        startZoom = _camera.fieldOfView;
        zoomTimer = 0;
        zoomTime = Random.Range(zoomTimeRange.x, zoomTimeRange.y);
        // Integer Random.Range leaves out the upper bound, so 0 to 3 each select one case.
        switch (Random.Range(0, 4))
        {
            case 0:
                zoomEaseType = Tweaser.EaseType.EaseOutBack;
                break;
            case 1:
                zoomEaseType = Tweaser.EaseType.EaseOutQuad;
                break;
            case 2:
                zoomEaseType = Tweaser.EaseType.EaseInOutQuad;
                break;
            case 3:
                zoomEaseType = Tweaser.EaseType.EaseInOutBack;
                break;
        }

        // When zooming in, the focal depth goal is pushed out by 6 per degree over the zoom's
        // time; going from 60 to 40 adds 120. FocusPull, which runs every 0.7 s, replaces this
        // goal on its next call.
        if (wantedZoom < startZoom)
        {
            startFocus = postProcess.focalDepth;
            wantedFocus = startFocus + (Mathf.Abs(startZoom - wantedZoom) * 6);
            focusTime = zoomTime;
            focusTimer = 0;
        }
    }

    void CalculateBlockOffset()
    {
        blocks = GameObject.FindGameObjectsWithTag("Block");
        Vector3 blockSum = Vector3.zero;
        // With no blocks, the previous center is kept.
        if (blocks.Length > 0)
        {
            foreach (GameObject block in blocks)
            {
                blockSum += block.transform.position;
            }
            wantedBlockCenter = blockSum / blocks.Length;
        }
    }

    void FocusPull()
    {
        focusTime = Random.Range(focusTimeRange.x, focusTimeRange.y);
        focusTimer = 0;

        startFocus = postProcess.focalDepth;
        if (target)
        {
            // The target's depth along the camera's forward axis, not the straight-line distance.
            wantedFocus = Vector3.Dot(target.position - this.transform.position, this.transform.forward);
        }
        else
        {
            wantedFocus = distance;
        }
    }

    void CalculateTransformation()
    {
        if (target)
        {
            targetPosition = target.position;
        }
        verticalOffset = Mathf.Clamp(verticalOffset, 0.9f, 4);

        // The block center eases at 0.2 × deltaTime, much slower than the follow, so the block
        // updates every 5 s don't jerk the framing.
        blockCenter = Vector3.Lerp(blockCenter, wantedBlockCenter, Time.deltaTime * 0.2f);

        Vector3 wantedOffset = new Vector3(Mathf.Cos(offsetRotation), verticalOffset, Mathf.Sin(offsetRotation));
        offset = Vector3.Lerp(offset, wantedOffset, Time.deltaTime * rotateDamp);

        // For example, a target at (0,0,0), blocks centered at (10,0,0) and favorGroup 0.3 give
        // (3,0,0).
        Vector3 favorCenter = targetPosition + (blockCenter - targetPosition) * favorGroup;
        dampenedTargetPosition = Vector3.Lerp(dampenedTargetPosition, favorCenter, Time.deltaTime * followDamp);
        dampenedTargetRotationPosition = Vector3.Lerp(dampenedTargetRotationPosition, favorCenter, Time.deltaTime * lookDamp);


        // The direction is normalized and then scaled, so the camera sits distance away from the
        // smoothed point and verticalOffset changes only the angle.
        this.transform.position = (dampenedTargetPosition + (offset.normalized * distance));
        this.transform.rotation = Quaternion.LookRotation((dampenedTargetRotationPosition + lookOffset - this.transform.position).normalized, Vector3.up);
        // Shake is added to the Euler angles after aiming, so it tilts the view without moving the
        // camera.
        this.transform.eulerAngles = this.transform.eulerAngles + shake;
    }

    /// <summary>
    /// Unlike SetTarget, this schedules no new target; the verticalOffset of 0.5 is raised to 0.9
    /// by the next clamp in CalculateTransformation.
    /// </summary>
    public void Reset()
    {
        this.effectsManager.PlayEvent(EffectsManager.FXEvent.Action1);
        targetPosition = Vector3.zero;
        offsetRotation = 0;
        verticalOffset = 0.5f;
        target = null;
    }

    public void SetWantedOrientation(float wantedOffsetRotation, float wantedVertical, float wantedSpeed)
    {
        // Shifting the current angle by a full turn when it is more than π from the goal makes the
        // camera take the short way round; current 3.5 and goal −2.5 differ by 6, so current
        // becomes about −2.78.
        float rot = offsetRotation - wantedOffsetRotation;
        if (rot < -Mathf.PI)
        {
            offsetRotation += Mathf.PI * 2;
        }
        else if (rot > Mathf.PI)
        {
            offsetRotation -= Mathf.PI * 2;
        }
        float magnitude = Mathf.Abs(wantedOffsetRotation - offsetRotation);

        // Dividing by magnitude + 1 slows large swings, and the height goal rises by magnitude/π ×
        // 4, which is 4 for a half-turn gap, while the angle is still far off.
        offsetRotation = Mathf.Lerp(offsetRotation, wantedOffsetRotation, (Time.deltaTime * wantedSpeed) / (magnitude + 1));

        verticalOffset = Mathf.Lerp(verticalOffset, wantedVertical + (magnitude / Mathf.PI * 4), Time.deltaTime * wantedSpeed);
    }
}
