// Stand-in for the Unity engine's audio (UnityEngine.AudioSource/AudioClip, UnityEngine.Audio):
// no sound device. A source keeps its play state and play position on the real-time clock, ending
// at the end of a non-looping clip; a mixer keeps its exposed floats and the snapshot last made
// active.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
        public int frequency = 44100;

        // stand-in: a blank clip of the given name and length in seconds
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        private bool playing;
        private float playStart;

        // playback is not slowed by Time.timeScale; a clip without a length plays until stopped
        private float elapsed { get { return playing ? Time.unscaledTime - playStart : 0f; } }
        private bool timed { get { return clip != null && clip.length > 0f; } }

        public bool isPlaying { get { return playing && (loop || !timed || elapsed < clip.length); } }
        public float time
        {
            get { return !timed ? elapsed : loop ? elapsed % clip.length : Mathf.Min(elapsed, clip.length); }
            set { playStart = Time.unscaledTime - value; }
        }
        public int timeSamples
        {
            get { return Mathf.FloorToInt(time * (clip != null ? clip.frequency : 44100)); }
            set { time = (float)value / (clip != null ? clip.frequency : 44100); }
        }

        public void Play()
        {
            playing = true;
            playStart = Time.unscaledTime;
        }
        public void Stop() { playing = false; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> exposed = new Dictionary<string, float>();
        internal readonly List<AudioMixerSnapshot> snapshots = new List<AudioMixerSnapshot>();
        // stand-in: the snapshot last transitioned to
        public AudioMixerSnapshot activeSnapshot { get; internal set; }

        public bool SetFloat(string name, float value) { exposed[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return exposed.TryGetValue(name, out value); }
        public AudioMixerSnapshot FindSnapshot(string name) { return snapshots.FirstOrDefault(s => s.name == name); }
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer { get; private set; }

        // stand-in: a snapshot of the mixer, found there by name
        public AudioMixerSnapshot(AudioMixer mixer, string name)
        {
            audioMixer = mixer;
            this.name = name;
            mixer.snapshots.Add(this);
        }

        public void TransitionTo(float timeToReach) { audioMixer.activeSnapshot = this; }
    }
}
