// Stand-in for UnityEngine's AudioSource, AudioClip, AudioListener and UnityEngine.Audio's AudioMixer
// (Unity is not here): nothing is heard; sources keep their state and play on unscaled time
// (isPlaying turns false once a non-looping clip's length has passed), mixers keep their exposed floats.
// Hosts/tests read AudioSource.lastOneShot / oneShotCount for PlayOneShot, and AudioMixer.GetFloat.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public partial class AudioMixer : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { floats[name] = value; return true; }
        public bool GetFloat(string name, out float value) => floats.TryGetValue(name, out value);
    }
}

namespace UnityEngine
{
    public partial class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    public partial class AudioListener : Behaviour { }

    // A MonoBehaviour here so that playOnAwake and disabling work through OnEnable/OnDisable.
    public partial class AudioSource : MonoBehaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop, playOnAwake = true;
        public AudioClip lastOneShot { get; private set; }
        public float lastOneShotVolume { get; private set; }
        public int oneShotCount { get; private set; }

        bool playing, paused, seeked; // seeked: time was set since the last Play/Stop, so Play starts there
        float pos, syncAt, pitchValue = 1f; // position (s) at unscaled time syncAt

        float Elapsed => pos + (playing && !paused ? (Time.unscaledTime - syncAt) * pitchValue : 0f);

        public bool isPlaying
        {
            get
            {
                if (!playing || paused || clip == null) return false;
                if (!loop && Elapsed >= clip.length) { playing = false; pos = 0f; }
                return playing;
            }
        }

        public float time
        {
            get
            {
                if (clip == null || clip.length <= 0f) return 0f;
                float t = Elapsed;
                return loop ? t % clip.length : Mathf.Min(t, clip.length);
            }
            set { pos = value; syncAt = Time.unscaledTime; seeked = true; }
        }

        void OnEnable() { if (playOnAwake && clip != null) Play(); }
        void OnDisable() => Stop();

        public void Play()
        {
            if (clip == null) return;
            if (!seeked) pos = 0f;
            playing = true; paused = seeked = false; syncAt = Time.unscaledTime;
        }

        public void Stop() { playing = paused = seeked = false; pos = 0f; }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null) return;
            lastOneShot = clip; lastOneShotVolume = volumeScale; oneShotCount++;
        }
    }
}
