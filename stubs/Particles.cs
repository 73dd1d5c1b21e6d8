// Stand-in for part of Unity's scripting API: ParticleSystem and its modules; particles are kept, not simulated or drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemCurveMode { Constant = 0, TwoConstants = 3 }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public float constant { get { return constantMax; } set { constantMax = value; } }

            internal float Pick(System.Random rng)
            {
                return mode == ParticleSystemCurveMode.TwoConstants ? constantMin + (constantMax - constantMin) * (float)rng.NextDouble() : constantMax;
            }
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public Vector3 rotation3D { get; set; }
        }

        public struct EmitParams
        {
            Vector3 _rotation3D;
            internal bool rotationSet;
            public Vector3 rotation3D { get { return _rotation3D; } set { _rotation3D = value; rotationSet = true; } }
        }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public bool startRotation3D { get { return ps.startRotation3D; } set { ps.startRotation3D = value; } }
            public MinMaxCurve startRotationX { get { return ps.startRotationX; } set { ps.startRotationX = value; } }
            public MinMaxCurve startRotationY { get { return ps.startRotationY; } set { ps.startRotationY = value; } }
            public MinMaxCurve startRotationZ { get { return ps.startRotationZ; } set { ps.startRotationZ = value; } }
        }

        public struct VelocityOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal VelocityOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxCurve z { get { return ps.velocityZ; } set { ps.velocityZ = value; } }
        }

        bool startRotation3D;
        MinMaxCurve startRotationX, startRotationY, startRotationZ, velocityZ;
        readonly List<Particle> particles = new List<Particle>();
        /// <summary>
        /// The seed is fixed, so the random start rotations repeat on every run. Unity seeds each
        /// system randomly unless automatic seeding is turned off.
        /// </summary>
        readonly System.Random rng = new System.Random(0);
        [NonSerialized] bool playing;

        public MainModule main => new MainModule(this);
        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule(this);
        public bool isPlaying => playing;
        public int particleCount => particles.Count;

        public void Play(bool withChildren = true)
        {
            if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.playing = true;
            else playing = true;
        }

        public void Stop(bool withChildren = true)
        {
            if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.playing = false;
            else playing = false;
        }

        public void Emit(int count) { Emit(default(EmitParams), count); }

        public void Emit(EmitParams emitParams, int count)
        {
            for (int i = 0; i < count; i++)
            {
                Vector3 rot = startRotation3D
                    ? new Vector3(startRotationX.Pick(rng), startRotationY.Pick(rng), startRotationZ.Pick(rng)) * Mathf.Rad2Deg
                    : new Vector3(0f, 0f, startRotationZ.Pick(rng) * Mathf.Rad2Deg);
                // Each particle starts at the transform's position with zero velocity, and there
                // is no maxParticles limit. Unity places particles by the shape module, gives them
                // the start speed and stops emitting at maxParticles.
                particles.Add(new Particle
                {
                    position = transform.position,
                    rotation3D = emitParams.rotationSet ? emitParams.rotation3D : rot,
                });
            }
        }

        public int GetParticles(Particle[] particles)
        {
            int n = Math.Min(particles.Length, this.particles.Count);
            this.particles.CopyTo(0, particles, 0, n);
            return n;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            this.particles.Clear();
            for (int i = 0; i < Math.Min(size, particles.Length); i++) this.particles.Add(particles[i]);
        }
    }
}
