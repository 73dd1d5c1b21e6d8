// Stand-in for part of Unity's scripting API: audio (AudioClip, AudioSource); playback is timed, no sound is mixed.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        AudioClip() { }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = frequency > 0 ? lengthSamples / (float)frequency : 0f };
        }
    }

    public class AudioSource : Behaviour
    {
        AudioClip _clip;
        float _volume = 1f;
        [NonSerialized] float _time, delay;
        [NonSerialized] bool playing, paused, seeked;

        public float pitch { get; set; } = 1f;
        public float volume { get { return _volume; } set { _volume = Mathf.Clamp01(value); } }

        public AudioClip clip
        {
            get { return _clip; }
            set { if (!ReferenceEquals(_clip, value)) { Stop(); _clip = value; } }
        }

        public float time
        {
            get { return _time; }
            set { _time = _clip == null ? 0f : Mathf.Clamp(value, 0f, _clip.length); seeked = true; }
        }

        public bool isPlaying { get { return playing && !paused && isActiveAndEnabled; } }

        public void Play() { PlayDelayed(0f); }

        public void PlayDelayed(float delay)
        {
            if (!isActiveAndEnabled || _clip == null) return;
            if (playing && !paused && !seeked) _time = 0f;
            seeked = false;
            playing = true;
            paused = false;
            this.delay = Math.Max(0f, delay);
        }

        public void Stop() { playing = paused = seeked = false; _time = delay = 0f; }

        public void Pause() { if (playing) paused = true; }

        // As with Play On Awake set, a source with a clip plays when it is enabled.
        void OnEnable() { if (_clip != null) Play(); }

        void OnDisable() { Stop(); }

        internal override void EngineFrame(float dt)
        {
            if (!isPlaying) return;
            if (_clip == null) { Stop(); return; }
            if (delay > 0f)
            {
                delay -= dt;
                if (delay > 0f) return;
                dt = -delay;
                delay = 0f;
            }
            _time += dt * Math.Abs(pitch);
            // This stub has no loop setting, so every clip stops at its end. In Unity, a source
            // with loop set wraps back to the start.
            if (_time >= _clip.length) Stop();
        }
    }
}
