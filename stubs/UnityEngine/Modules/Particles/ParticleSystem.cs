// Stand-in for the Unity engine (UnityEngine): ParticleSystem. Module settings are stored in the system, particles that are
// set or emitted are really held, play state and playback time follow Time; particles are not simulated (they neither move nor age).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemSimulationSpace { Local, World }
    public enum ParticleSystemGradientMode { Color = 0, Gradient = 1, TwoColors = 2 }
    public enum ParticleSystemCustomData { Custom1, Custom2 }

    /// <summary>
    /// Adds nothing to Renderer here, unlike Unity's ParticleSystemRenderer, which has its own
    /// rendering settings such as the render mode.
    /// </summary>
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
            [Obsolete] public float size { get => startSize; set => startSize = value; }
            [Obsolete] public Color32 color { get => startColor; set => startColor = value; }
        }

        // Only constant curves can be made through the members the game uses.
        [Serializable]
        public struct MinMaxCurve
        {
            public float constant { get; set; }
            public MinMaxCurve(float constant) : this() { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode { get; set; }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public Color color { get => colorMax; set => colorMax = value; }
            public Gradient gradient { get; set; }

            public MinMaxGradient(Color color) : this() { mode = ParticleSystemGradientMode.Color; colorMax = color; }
            public MinMaxGradient(Color min, Color max) : this() { mode = ParticleSystemGradientMode.TwoColors; colorMin = min; colorMax = max; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);

            public Color Evaluate(float time, float lerpFactor = 1f) =>
                mode == ParticleSystemGradientMode.Gradient ? gradient.Evaluate(time)
                : mode == ParticleSystemGradientMode.TwoColors ? Color.Lerp(colorMin, colorMax, lerpFactor) : colorMax;
        }

        // Module values, stored in the system; the module structs read and write these.
        float m_Duration = 5f;
        MinMaxCurve m_StartLifetime = 5f, m_StartSpeed = 5f, m_StartSize = 1f, m_StartRotationX = 0f, m_StartRotationY = 0f, m_StartRotationZ = 0f;
        MinMaxGradient m_StartColor = Color.white;
        int m_MaxParticles = 1000;
        ParticleSystemSimulationSpace m_SimulationSpace;
        bool m_EmissionEnabled = true, m_ColorOverLifetimeEnabled, m_NoiseEnabled, m_CollisionEnabled;
        MinMaxCurve m_RateOverTime = 10f;
        float m_ShapeRadius = 1f;
        Vector3 m_ShapePosition, m_ShapeRotation, m_ShapeScale = Vector3.one;
        MeshRenderer m_ShapeMeshRenderer;
        MinMaxGradient m_ColorOverLifetime = Color.white;
        MinMaxCurve m_NoiseStrength = 1f;
        LayerMask m_CollidesWith = -1;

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
            public MinMaxCurve startLifetime { get => ps.m_StartLifetime; set => ps.m_StartLifetime = value; }
            public MinMaxCurve startSizeX { get => ps.m_StartSize; set => ps.m_StartSize = value; }
            public MinMaxCurve startRotationX { get => ps.m_StartRotationX; set => ps.m_StartRotationX = value; }
            public float startRotationXMultiplier { get => ps.m_StartRotationX.constant; set => ps.m_StartRotationX = value; }
            public MinMaxCurve startRotationY { get => ps.m_StartRotationY; set => ps.m_StartRotationY = value; }
            public float startRotationYMultiplier { get => ps.m_StartRotationY.constant; set => ps.m_StartRotationY = value; }
            public MinMaxCurve startRotationZ { get => ps.m_StartRotationZ; set => ps.m_StartRotationZ = value; }
            public float startRotationZMultiplier { get => ps.m_StartRotationZ.constant; set => ps.m_StartRotationZ = value; }
            public MinMaxGradient startColor { get => ps.m_StartColor; set => ps.m_StartColor = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => ps.m_SimulationSpace; set => ps.m_SimulationSpace = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.m_EmissionEnabled; set => ps.m_EmissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => ps.m_RateOverTime; set => ps.m_RateOverTime = value; }
            public float rateOverTimeMultiplier { get => ps.m_RateOverTime.constant; set => ps.m_RateOverTime = value; }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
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
        public float startLifetime { get => m_StartLifetime.constant; set => m_StartLifetime = value; }
        public float startSpeed { get => m_StartSpeed.constant; set => m_StartSpeed = value; }
        public float startSize { get => m_StartSize.constant; set => m_StartSize = value; }
        public Color startColor { get => m_StartColor.color; set => m_StartColor = value; }
        public int maxParticles { get => m_MaxParticles; set => m_MaxParticles = value; }
        public bool enableEmission { get => m_EmissionEnabled; set => m_EmissionEnabled = value; }
        public float emissionRate { get => m_RateOverTime.constant; set => m_RateOverTime = value; }

        // Particles and play state are not serialized: a copy starts empty and, as Play On Awake (Unity's default) does, playing.
        [NonSerialized] readonly List<Particle> m_Particles = new List<Particle>();
        [NonSerialized] readonly List<Vector4>[] m_CustomData = { new List<Vector4>(), new List<Vector4>() };
        [NonSerialized] bool m_Playing = true;
        [NonSerialized] float m_StartTime = Time.time;

        // Systems loop (Unity's default; the game sets no other), so a playing system plays until stopped.
        public bool isPlaying => m_Playing;
        public int particleCount => m_Particles.Count;
        public float time => m_Playing ? (Time.time - m_StartTime) % m_Duration : 0f;

        IEnumerable<ParticleSystem> Targets(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            foreach (var ps in Targets(withChildren))
                if (!ps.m_Playing) { ps.m_Playing = true; ps.m_StartTime = Time.time; }
        }
        public void Stop(bool withChildren)
        {
            foreach (var ps in Targets(withChildren)) ps.m_Playing = false;
        }
        public void Clear(bool withChildren)
        {
            foreach (var ps in Targets(withChildren)) { ps.m_Particles.Clear(); ps.m_CustomData[0].Clear(); ps.m_CustomData[1].Clear(); }
        }

        public void Emit(int count)
        {
            bool world = m_SimulationSpace == ParticleSystemSimulationSpace.World;
            // Every particle starts at the shape's position, ignoring the shape's radius, rotation
            // and scale. Unity spreads emitted particles over the shape set in the shape module.
            Vector3 origin = world ? transform.TransformPoint(m_ShapePosition) : m_ShapePosition;
            Vector3 dir = world ? transform.forward : Vector3.forward;
            for (int i = 0; i < count && m_Particles.Count < m_MaxParticles; i++)
                m_Particles.Add(new Particle
                {
                    position = origin, velocity = dir * m_StartSpeed.constant,
                    startLifetime = m_StartLifetime.constant, remainingLifetime = m_StartLifetime.constant, startSize = m_StartSize.constant,
                    startColor = m_StartColor.Evaluate(0f, Random.value),
                    rotation3D = new Vector3(m_StartRotationX.constant, m_StartRotationY.constant, m_StartRotationZ.constant) * Mathf.Rad2Deg,
                });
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

        public void SetCustomParticleData(List<Vector4> customData, ParticleSystemCustomData streamIndex)
        {
            var d = m_CustomData[(int)streamIndex];
            d.Clear();
            for (int i = 0; i < customData.Count && i < m_Particles.Count; i++) d.Add(customData[i]);
        }
    }
}
