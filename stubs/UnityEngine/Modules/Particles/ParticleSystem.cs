// Stand-in for the Unity engine (UnityEngine): ParticleSystem. Module settings are stored in the system, particles that are
// set or emitted are really held, play state and playback time follow Time; particles are not simulated (they neither move nor age).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemSimulationSpace { Local, World, Custom }
    public enum ParticleSystemGradientMode { Color, Gradient, TwoColors, TwoGradients, RandomColor }
    public enum ParticleSystemCurveMode { Constant, Curve, TwoCurves, TwoConstants }
    public enum ParticleSystemCustomData { Custom1, Custom2 }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }
            public float startSize { get; set; }
            public Color32 startColor { get; set; }
            public Vector3 rotation3D { get; set; }
            public float rotation { get => rotation3D.z; set => rotation3D = new Vector3(0f, 0f, value); }
            public float angularVelocity { get; set; }
            [Obsolete] public float size { get => startSize; set => startSize = value; }
            [Obsolete] public Color32 color { get => startColor; set => startColor = value; }
        }

        [Serializable]
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public float constant { get => constantMax; set => constantMax = value; }
            public float curveMultiplier { get; set; }
            public AnimationCurve curveMin { get; set; }
            public AnimationCurve curveMax { get; set; }
            public AnimationCurve curve { get => curveMax; set => curveMax = value; }

            public MinMaxCurve(float constant) : this() { mode = ParticleSystemCurveMode.Constant; constantMax = constant; }
            public MinMaxCurve(float min, float max) : this() { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; }
            public MinMaxCurve(float multiplier, AnimationCurve curve) : this() { mode = ParticleSystemCurveMode.Curve; curveMultiplier = multiplier; curveMax = curve; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);

            public float Evaluate(float time, float lerpFactor = 1f)
            {
                switch (mode)
                {
                    case ParticleSystemCurveMode.Constant: return constantMax;
                    case ParticleSystemCurveMode.TwoConstants: return Mathf.Lerp(constantMin, constantMax, lerpFactor);
                    case ParticleSystemCurveMode.Curve: return curveMax.Evaluate(time) * curveMultiplier;
                    default: return Mathf.Lerp(curveMin.Evaluate(time), curveMax.Evaluate(time), lerpFactor) * curveMultiplier;
                }
            }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode { get; set; }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public Color color { get => colorMax; set => colorMax = value; }
            public Gradient gradientMin { get; set; }
            public Gradient gradientMax { get; set; }
            public Gradient gradient { get => gradientMax; set => gradientMax = value; }

            public MinMaxGradient(Color color) : this() { mode = ParticleSystemGradientMode.Color; colorMax = color; }
            public MinMaxGradient(Color min, Color max) : this() { mode = ParticleSystemGradientMode.TwoColors; colorMin = min; colorMax = max; }
            public MinMaxGradient(Gradient gradient) : this() { mode = ParticleSystemGradientMode.Gradient; gradientMax = gradient; }
            public MinMaxGradient(Gradient min, Gradient max) : this() { mode = ParticleSystemGradientMode.TwoGradients; gradientMin = min; gradientMax = max; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
            public static implicit operator MinMaxGradient(Gradient gradient) => new MinMaxGradient(gradient);

            public Color Evaluate(float time, float lerpFactor = 1f)
            {
                switch (mode)
                {
                    case ParticleSystemGradientMode.Color: return colorMax;
                    case ParticleSystemGradientMode.TwoColors: return Color.Lerp(colorMin, colorMax, lerpFactor);
                    case ParticleSystemGradientMode.Gradient: case ParticleSystemGradientMode.RandomColor: return gradientMax.Evaluate(time);
                    default: return Color.Lerp(gradientMin.Evaluate(time), gradientMax.Evaluate(time), lerpFactor);
                }
            }
        }

        // Module values, stored in the system; the module structs read and write these.
        internal float m_Duration = 5f;
        internal bool m_Loop = true;
        internal MinMaxCurve m_StartLifetime = 5f, m_StartSpeed = 5f, m_StartSize = 1f, m_StartRotationX = 0f, m_StartRotationY = 0f, m_StartRotationZ = 0f;
        internal MinMaxGradient m_StartColor = Color.white;
        internal int m_MaxParticles = 1000;
        internal ParticleSystemSimulationSpace m_SimulationSpace;
        internal bool m_EmissionEnabled = true, m_ShapeEnabled = true, m_ColorOverLifetimeEnabled, m_NoiseEnabled, m_CollisionEnabled;
        internal MinMaxCurve m_RateOverTime = 10f;
        internal float m_ShapeRadius = 1f;
        internal Vector3 m_ShapePosition, m_ShapeRotation, m_ShapeScale = Vector3.one;
        internal MeshRenderer m_ShapeMeshRenderer;
        internal MinMaxGradient m_ColorOverLifetime = Color.white;
        internal MinMaxCurve m_NoiseStrength = 1f;
        internal LayerMask m_CollidesWith = -1;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);
        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule(this);
        public NoiseModule noise => new NoiseModule(this);
        public CollisionModule collision => new CollisionModule(this);

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get => ps.m_Duration; set => ps.m_Duration = value; }
            public bool loop { get => ps.m_Loop; set => ps.m_Loop = value; }
            public MinMaxCurve startLifetime { get => ps.m_StartLifetime; set => ps.m_StartLifetime = value; }
            public MinMaxCurve startSpeed { get => ps.m_StartSpeed; set => ps.m_StartSpeed = value; }
            public MinMaxCurve startSize { get => ps.m_StartSize; set => ps.m_StartSize = value; }
            public MinMaxCurve startSizeX { get => ps.m_StartSize; set => ps.m_StartSize = value; }
            public MinMaxCurve startRotationX { get => ps.m_StartRotationX; set => ps.m_StartRotationX = value; }
            public float startRotationXMultiplier { get => ps.m_StartRotationX.constant; set => ps.m_StartRotationX = Scaled(ps.m_StartRotationX, value); }
            public MinMaxCurve startRotationY { get => ps.m_StartRotationY; set => ps.m_StartRotationY = value; }
            public float startRotationYMultiplier { get => ps.m_StartRotationY.constant; set => ps.m_StartRotationY = Scaled(ps.m_StartRotationY, value); }
            public MinMaxCurve startRotationZ { get => ps.m_StartRotationZ; set => ps.m_StartRotationZ = value; }
            public float startRotationZMultiplier { get => ps.m_StartRotationZ.constant; set => ps.m_StartRotationZ = Scaled(ps.m_StartRotationZ, value); }
            public MinMaxGradient startColor { get => ps.m_StartColor; set => ps.m_StartColor = value; }
            public int maxParticles { get => ps.m_MaxParticles; set => ps.m_MaxParticles = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => ps.m_SimulationSpace; set => ps.m_SimulationSpace = value; }
        }

        // Unity's *Multiplier properties: for constants they are the constant, for curves the curve multiplier.
        static MinMaxCurve Scaled(MinMaxCurve c, float v)
        {
            if (c.mode == ParticleSystemCurveMode.Constant) c.constantMax = v;
            else if (c.mode == ParticleSystemCurveMode.TwoConstants) { float old = c.constantMax; c.constantMax = v; c.constantMin = old != 0f ? c.constantMin * v / old : v; }
            else c.curveMultiplier = v;
            return c;
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.m_EmissionEnabled; set => ps.m_EmissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => ps.m_RateOverTime; set => ps.m_RateOverTime = value; }
            public float rateOverTimeMultiplier
            {
                get => ps.m_RateOverTime.mode == ParticleSystemCurveMode.Curve || ps.m_RateOverTime.mode == ParticleSystemCurveMode.TwoCurves ? ps.m_RateOverTime.curveMultiplier : ps.m_RateOverTime.constant;
                set => ps.m_RateOverTime = Scaled(ps.m_RateOverTime, value);
            }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.m_ShapeEnabled; set => ps.m_ShapeEnabled = value; }
            public float radius { get => ps.m_ShapeRadius; set => ps.m_ShapeRadius = value; }
            public Vector3 position { get => ps.m_ShapePosition; set => ps.m_ShapePosition = value; }
            public Vector3 rotation { get => ps.m_ShapeRotation; set => ps.m_ShapeRotation = value; }
            public Vector3 scale { get => ps.m_ShapeScale; set => ps.m_ShapeScale = value; }
            public MeshRenderer meshRenderer { get => ps.m_ShapeMeshRenderer; set => ps.m_ShapeMeshRenderer = value; }
        }

        public struct ColorOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal ColorOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.m_ColorOverLifetimeEnabled; set => ps.m_ColorOverLifetimeEnabled = value; }
            public MinMaxGradient color { get => ps.m_ColorOverLifetime; set => ps.m_ColorOverLifetime = value; }
        }

        public struct NoiseModule
        {
            readonly ParticleSystem ps;
            internal NoiseModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.m_NoiseEnabled; set => ps.m_NoiseEnabled = value; }
            public MinMaxCurve strength { get => ps.m_NoiseStrength; set => ps.m_NoiseStrength = value; }
        }

        public struct CollisionModule
        {
            readonly ParticleSystem ps;
            internal CollisionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.m_CollisionEnabled; set => ps.m_CollisionEnabled = value; }
            public LayerMask collidesWith { get => ps.m_CollidesWith; set => ps.m_CollidesWith = value; }
        }

        // Legacy accessors of the same settings.
        public float duration => m_Duration;
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public float startLifetime { get => m_StartLifetime.constant; set => m_StartLifetime = value; }
        public float startSpeed { get => m_StartSpeed.constant; set => m_StartSpeed = value; }
        public float startSize { get => m_StartSize.constant; set => m_StartSize = value; }
        public float startRotation { get => m_StartRotationZ.constant; set => m_StartRotationZ = value; }
        public Color startColor { get => m_StartColor.color; set => m_StartColor = value; }
        public int maxParticles { get => m_MaxParticles; set => m_MaxParticles = value; }
        public ParticleSystemSimulationSpace simulationSpace { get => m_SimulationSpace; set => m_SimulationSpace = value; }
        public bool enableEmission { get => m_EmissionEnabled; set => m_EmissionEnabled = value; }
        public float emissionRate { get => m_RateOverTime.constant; set => m_RateOverTime = value; }

        // Particles and play state.
        readonly List<Particle> m_Particles = new List<Particle>();
        readonly List<Vector4>[] m_CustomData = { new List<Vector4>(), new List<Vector4>() };
        bool m_Playing, m_Paused;
        float m_StartTime, m_Time;

        // Play On Awake (Unity's default) starts the system when it is created.
        public ParticleSystem() { m_Playing = true; m_StartTime = Time.time; }

        float Elapsed => (m_Paused ? m_Time : m_Time + (Time.time - m_StartTime));
        public bool isPlaying => m_Playing && !m_Paused && (m_Loop || Elapsed < m_Duration + m_StartLifetime.constantMax);
        public int particleCount => m_Particles.Count;
        public float time
        {
            get { if (!m_Playing && !m_Paused) return m_Time; float e = Elapsed; return m_Loop ? e % m_Duration : Math.Min(e, m_Duration); }
            set { m_Time = value; m_StartTime = Time.time; }
        }

        IEnumerable<ParticleSystem> Targets(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            foreach (var ps in Targets(withChildren))
            {
                if (ps.m_Paused) { ps.m_Paused = false; ps.m_StartTime = Time.time; }
                else if (!ps.m_Playing) { ps.m_Playing = true; ps.m_Time = 0f; ps.m_StartTime = Time.time; }
            }
        }
        public void Pause() => Pause(true);
        public void Pause(bool withChildren)
        {
            foreach (var ps in Targets(withChildren)) if (ps.m_Playing && !ps.m_Paused) { ps.m_Time = ps.Elapsed; ps.m_Paused = true; }
        }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren)
        {
            foreach (var ps in Targets(withChildren))
            {
                ps.m_Playing = false; ps.m_Paused = false; ps.m_Time = 0f;
            }
        }
        public void Clear() => Clear(true);
        public void Clear(bool withChildren)
        {
            foreach (var ps in Targets(withChildren)) { ps.m_Particles.Clear(); ps.m_CustomData[0].Clear(); ps.m_CustomData[1].Clear(); }
        }

        public void Emit(int count)
        {
            Vector3 origin = m_SimulationSpace == ParticleSystemSimulationSpace.World ? transform.TransformPoint(m_ShapePosition) : m_ShapePosition;
            Vector3 dir = m_SimulationSpace == ParticleSystemSimulationSpace.World ? transform.forward : Vector3.forward;
            for (int i = 0; i < count && m_Particles.Count < m_MaxParticles; i++)
            {
                float life = m_StartLifetime.Evaluate(0f, Random.value);
                m_Particles.Add(new Particle
                {
                    position = origin, velocity = dir * m_StartSpeed.Evaluate(0f, Random.value),
                    startLifetime = life, remainingLifetime = life, startSize = m_StartSize.Evaluate(0f, Random.value),
                    startColor = m_StartColor.Evaluate(0f, Random.value), rotation3D = new Vector3(m_StartRotationX.constant, m_StartRotationY.constant, m_StartRotationZ.constant) * Mathf.Rad2Deg,
                });
            }
        }

        public int GetParticles(Particle[] particles)
        {
            int n = Math.Min(particles.Length, m_Particles.Count);
            m_Particles.CopyTo(0, particles, 0, n);
            return n;
        }
        public void SetParticles(Particle[] particles, int size)
        {
            m_Particles.Clear();
            for (int i = 0; i < size && i < particles.Length && i < m_MaxParticles; i++) m_Particles.Add(particles[i]);
        }
        public void SetParticles(Particle[] particles) => SetParticles(particles, particles.Length);

        public void SetCustomParticleData(List<Vector4> customData, ParticleSystemCustomData streamIndex)
        {
            var d = m_CustomData[(int)streamIndex];
            d.Clear();
            for (int i = 0; i < customData.Count && i < m_Particles.Count; i++) d.Add(customData[i]);
        }
    }
}
