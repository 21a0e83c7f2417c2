// Stand-in for Unity Cinematic Image Effects (UnityStandardAssets.CinematicEffects): AntiAliasing with its SMAA
// settings and quality presets (Low, Medium, High, Ultra, as in SMAA's presets); nothing is rendered.
using System;
using UnityEngine;

namespace UnityStandardAssets.CinematicEffects
{
    public class AntiAliasing : MonoBehaviour
    {
        public SMAA m_SMAA = new SMAA();
    }

    [Serializable]
    public class SMAA
    {
        [Serializable]
        public struct QualitySettings
        {
            public float threshold;
            public int maxSearchSteps;

            public static QualitySettings[] presetQualitySettings =
            {
                new QualitySettings { threshold = 0.15f, maxSearchSteps = 4 },
                new QualitySettings { threshold = 0.1f, maxSearchSteps = 8 },
                new QualitySettings { threshold = 0.1f, maxSearchSteps = 16 },
                new QualitySettings { threshold = 0.05f, maxSearchSteps = 32 },
            };
        }

        public QualitySettings quality = QualitySettings.presetQualitySettings[2];
    }
}
