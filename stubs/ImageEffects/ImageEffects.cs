// Stand-in for Unity Standard Assets image effects (UnityStandardAssets.ImageEffects): camera effects that hold the
// settings the game sets; nothing is rendered.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class PostEffectsBase : MonoBehaviour
    {
        // Checks the effect's shaders and materials; with nothing rendered there is nothing that can fail.
        public virtual bool CheckResources() => true;
    }

    public class Bloom : PostEffectsBase { }

    public class SunShafts : PostEffectsBase
    {
        public Color sunColor = Color.white;
        public float sunShaftIntensity = 1.15f;
    }

    public class VignetteAndChromaticAberration : PostEffectsBase
    {
        public float intensity = 0.036f;
        public float chromaticAberration = 0.2f;
        public float blur;
        public float blurDistance = 2.5f;
        public Shader vignetteShader;
        public Shader separableBlurShader;
        public Shader chromAberrationShader;
    }

    public class NoiseAndGrain : PostEffectsBase
    {
        public float intensityMultiplier = 0.25f;
        public float generalIntensity = 0.5f;
        public Texture2D noiseTexture;
        public Shader noiseShader;
    }
}
