// Stand-in for UnityEngine's ParticleSystem (+ main, emission and collision modules, Particle, EmitParams,
// MinMaxCurve, MinMaxGradient), ParticleSystemRenderer, ParticleCollisionEvent and ParticlePhysicsExtensions
// (Unity is not here): a plain simulation run from its own Update on scaled time. Particles are born at the
// system's origin moving along its forward at startSpeed (no shapes), age and move in a straight line, and with
// the collision module on they are raycast against colliders, recording collision events and sending
// OnParticleCollision both ways. Modules are structs that write through to their system, as in Unity.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// World (1 in Unity) is not declared in this stub; a simulation space of 1 still gives world
    /// space, because Space below returns null for every value other than Local and Custom.
    /// </summary>
    public enum ParticleSystemSimulationSpace { Local = 0, Custom = 2 }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
    /// <summary>
    /// Only TwoConstants is declared in this stub, and Sample treats every other mode as a single
    /// constant, so Unity's curve and two-curve modes are not simulated here.
    /// </summary>
    public enum ParticleSystemCurveMode { TwoConstants = 3 }

    public partial class ParticleSystemRenderer : Renderer { }

    public partial struct ParticleCollisionEvent
    {
        public Vector3 intersection { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Vector3 velocity { get; internal set; }
        public Component colliderComponent { get; internal set; }
    }

    public static partial class ParticlePhysicsExtensions
    {
        public static int GetCollisionEvents(this ParticleSystem ps, GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents.Clear();
            if (ps.lastEvents != null && ps.lastEvents.TryGetValue(go, out var list)) collisionEvents.AddRange(list);
            return collisionEvents.Count;
        }
    }

    public partial class ParticleSystem : MonoBehaviour
    {
        public partial struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode;
            public float constant, constantMin, constantMax;
            public MinMaxCurve(float constant) : this() { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
            internal float Sample() => mode == ParticleSystemCurveMode.TwoConstants ? Random.Range(constantMin, constantMax) : constant;
        }

        public partial struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        public partial struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public Vector3 rotation3D { get; set; }
            public Vector3 angularVelocity3D { get; set; }
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }
            public float startSize { get; set; }
            public Color32 startColor { get; set; }
        }

        // Each value set here replaces the system's default for the emitted particles.
        public partial struct EmitParams
        {
            internal bool hasPosition, hasVelocity, hasSize, hasLifetime, hasColor;
            Vector3 pos, vel; float size, life; Color32 col;
            public Vector3 position { get => pos; set { pos = value; hasPosition = true; } }
            public Vector3 velocity { get => vel; set { vel = value; hasVelocity = true; } }
            public float startSize { get => size; set { size = value; hasSize = true; } }
            public float startLifetime { get => life; set { life = value; hasLifetime = true; } }
            public Color32 startColor { get => col; set { col = value; hasColor = true; } }
            public Vector3 rotation3D { get; set; }
            public float angularVelocity { get; set; }
        }

        public partial struct MainModule
        {
            readonly ParticleSystem s;
            internal MainModule(ParticleSystem s) { this.s = s; }
            public bool loop { get => s.loop; set => s.loop = value; }
            public bool playOnAwake { get => s.playOnAwake; set => s.playOnAwake = value; }
            public MinMaxCurve startSpeed { get => s.startSpeed; set => s.startSpeed = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => s.simulationSpace; set => s.simulationSpace = value; }
            public Transform customSimulationSpace { get => s.customSimulationSpace; set => s.customSimulationSpace = value; }
            public int maxParticles { get => s.maxParticles; set => s.maxParticles = value; }
        }

        public partial struct EmissionModule
        {
            readonly ParticleSystem s;
            internal EmissionModule(ParticleSystem s) { this.s = s; }
            public MinMaxCurve rateOverTime { get => s.rateOverTime; set => s.rateOverTime = value; }
        }

        public partial struct CollisionModule
        {
            readonly ParticleSystem s;
            internal CollisionModule(ParticleSystem s) { this.s = s; }
            public bool enabled { get => s.collisionEnabled; set => s.collisionEnabled = value; }
            public bool sendCollisionMessages { get => s.sendCollisionMessages; set => s.sendCollisionMessages = value; }
        }

        float duration = 5f;
        bool loop = true, playOnAwake = true;
        MinMaxCurve startLifetime = 5f, startSpeed = 5f, startSize = 1f;
        MinMaxGradient startColor = Color.white;
        ParticleSystemSimulationSpace simulationSpace;
        Transform customSimulationSpace;
        int maxParticles = 1000;
        bool emissionEnabled = true;
        MinMaxCurve rateOverTime = 10f;
        bool collisionEnabled, sendCollisionMessages;
        LayerMask collidesWith = -1;
        float lifetimeLoss;

        Particle[] particles = new Particle[0]; // replaced, never changed in place
        bool playing, paused, emitting;
        float playTime, emitCarry;
        internal Dictionary<GameObject, List<ParticleCollisionEvent>> lastEvents; // hits of the last step

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public CollisionModule collision => new CollisionModule(this);

        public bool isPlaying => playing && !paused;
        public bool isEmitting => playing && emitting && !paused;
        public int particleCount => particles.Length;

        void OnEnable() { if (playOnAwake) Play(false); }
        void OnDisable() => Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear);
        void Update() { if (!paused) Simulate(Time.deltaTime); }

        IEnumerable<ParticleSystem> Family(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };

        public void Play(bool withChildren = true)
        {
            foreach (var s in Family(withChildren))
            {
                s.paused = false;
                if (!s.emitting) { s.playing = s.emitting = true; s.playTime = s.emitCarry = 0f; }
            }
        }

        // After StopEmitting the system keeps playing until its particles are gone.
        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (var s in Family(withChildren))
            {
                s.emitting = s.paused = false;
                s.playTime = 0f;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) s.particles = new Particle[0];
                s.playing = s.particles.Length > 0;
            }
        }

        public void Clear(bool withChildren = true) { foreach (var s in Family(withChildren)) s.particles = new Particle[0]; }

        public void Emit(int count)
        {
            var list = new List<Particle>(particles);
            for (int i = 0; i < count && list.Count < maxParticles; i++) list.Add(NewParticle());
            particles = list.ToArray();
        }

        public void Emit(EmitParams emitParams, int count)
        {
            var list = new List<Particle>(particles);
            for (int i = 0; i < count && list.Count < maxParticles; i++)
            {
                var p = NewParticle();
                if (emitParams.hasPosition) p.position = emitParams.position;
                if (emitParams.hasVelocity) p.velocity = emitParams.velocity;
                if (emitParams.hasSize) p.startSize = emitParams.startSize;
                if (emitParams.hasLifetime) p.startLifetime = p.remainingLifetime = emitParams.startLifetime;
                if (emitParams.hasColor) p.startColor = emitParams.startColor;
                p.rotation3D = emitParams.rotation3D;
                p.angularVelocity3D = new Vector3(0f, 0f, emitParams.angularVelocity);
                list.Add(p);
            }
            particles = list.ToArray();
        }

        public int GetParticles(Particle[] buffer)
        {
            int n = Mathf.Min(buffer.Length, particles.Length);
            System.Array.Copy(particles, buffer, n);
            return n;
        }

        public void SetParticles(Particle[] buffer, int size)
        {
            var p = new Particle[Mathf.Clamp(size, 0, Mathf.Min(buffer.Length, maxParticles))];
            System.Array.Copy(buffer, p, p.Length);
            particles = p;
        }

        Particle NewParticle()
        {
            float life = startLifetime.Sample();
            return new Particle
            {
                position = ToSim(transform.position, true),
                velocity = ToSim(transform.forward, false) * startSpeed.Sample(),
                startLifetime = life, remainingLifetime = life, startSize = startSize.Sample(), startColor = startColor.color
            };
        }

        // Particles live in their simulation space: the system's transform (Local), the custom transform, or the world.
        Transform Space => simulationSpace == ParticleSystemSimulationSpace.Local ? transform
            : simulationSpace == ParticleSystemSimulationSpace.Custom ? customSimulationSpace : null;
        Vector3 ToSim(Vector3 v, bool point) { var t = Space; return t == null ? v : point ? t.InverseTransformPoint(v) : t.InverseTransformDirection(v); }
        Vector3 ToWorld(Vector3 v, bool point) { var t = Space; return t == null ? v : point ? t.TransformPoint(v) : t.TransformDirection(v); }

        internal void Simulate(float dt)
        {
            int born = 0;
            if (playing && emitting)
            {
                playTime += dt;
                if (emissionEnabled) { emitCarry += rateOverTime.Sample() * dt; born = (int)emitCarry; emitCarry -= born; }
                if (!loop && playTime >= duration) emitting = false;
            }
            var hits = collisionEnabled ? new Dictionary<GameObject, List<ParticleCollisionEvent>>() : null;
            var alive = new List<Particle>(particles.Length + born);
            foreach (var old in particles)
            {
                var p = old;
                p.remainingLifetime -= dt;
                if (p.remainingLifetime <= 0f) continue;
                var from = p.position;
                p.position += p.velocity * dt;
                if (hits != null) Collide(ref p, from, hits);
                if (p.remainingLifetime > 0f) alive.Add(p);
            }
            particles = alive.ToArray();
            Emit(born);
            if (playing && !emitting && particles.Length == 0) playing = false;
            lastEvents = hits;
            if (hits == null || !sendCollisionMessages) return;
            foreach (var go in hits.Keys)
            {
                if (go == null) continue;
                gameObject.SendMessage("OnParticleCollision", go, SendMessageOptions.DontRequireReceiver);
                go.SendMessage("OnParticleCollision", gameObject, SendMessageOptions.DontRequireReceiver);
            }
        }

        // A hit stops the particle at the surface, bounces it off and takes lifetimeLoss of its lifetime.
        void Collide(ref Particle p, Vector3 from, Dictionary<GameObject, List<ParticleCollisionEvent>> hits)
        {
            Vector3 a = ToWorld(from, true), b = ToWorld(p.position, true), d = b - a;
            float dist = d.magnitude;
            if (dist <= 0f || !Physics.Raycast(a, d / dist, out RaycastHit hit, dist, collidesWith, QueryTriggerInteraction.Ignore)) return;
            var go = hit.collider.gameObject;
            if (!hits.TryGetValue(go, out var list)) hits[go] = list = new List<ParticleCollisionEvent>();
            list.Add(new ParticleCollisionEvent { intersection = hit.point, normal = hit.normal, velocity = ToWorld(p.velocity, false), colliderComponent = hit.collider });
            p.position = ToSim(hit.point, true);
            p.velocity = ToSim(Vector3.Reflect(ToWorld(p.velocity, false), hit.normal), false);
            p.remainingLifetime -= lifetimeLoss * p.startLifetime;
        }
    }
}
