// Stand-in for the camera image effects (UnityStandardAssets.ImageEffects: DepthOfField, NoiseAndScratches,
// VignetteAndChromaticAberration; and UltimateBloom, PostProcess, VideoPostProcess): components that can
// be enabled and disabled and keep the settings the game drives. State only; nothing is rendered.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class DepthOfField : MonoBehaviour { }

    public class NoiseAndScratches : MonoBehaviour { }

    public class VignetteAndChromaticAberration : MonoBehaviour { }
}

public class UltimateBloom : MonoBehaviour { }

public class PostProcess : MonoBehaviour
{
    public float focalDepth;
}

public class VideoPostProcess : MonoBehaviour
{
    public float tracking;
    public float chromaticAberration;
    public float squiggleDistort;
}
