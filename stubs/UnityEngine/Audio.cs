// Stand-in for Unity's AudioSource: playback state only, no sound.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        float started;
        bool playing;

        // Clip names of every Play / PlayOneShot since the last Engine.Reset (for hosts and tests).
        public static readonly List<string> Played = new List<string>();
        // The same as "clip (volume v)", kept until the host's show clears it (or Engine.Reset).
        public static readonly List<string> Started = new List<string>();
        static AudioSource() { Engine.Resetting += Played.Clear; Engine.Resetting += Started.Clear; }

        public bool isPlaying => playing && clip != null && (loop || Time.time - started < clip.length);

        public void Play()
        {
            playing = clip != null;
            started = Time.time;
            if (clip != null) Record(clip, volume);
        }

        public void Stop() => playing = false;

        public void PlayOneShot(AudioClip c, float volumeScale = 1f)
        {
            if (c != null) Record(c, volume * volumeScale);
        }

        static void Record(AudioClip c, float v)
        {
            Played.Add(c.name);
            Started.Add(c.name + " (volume " + v.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + ")");
        }
    }
}
