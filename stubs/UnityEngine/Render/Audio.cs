// Stands in for UnityEngine.AudioSource, AudioClip and AudioListener: playback state kept in game time, no sound.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal float lengthValue;

        /// <summary>A blank placeholder clip: no samples, so its length is 0 seconds.</summary>
        public AudioClip()
        {
        }

        public float length
        {
            get { return lengthValue; }
        }
    }

    public sealed class AudioListener : Behaviour
    {
    }

    public sealed class AudioSource : Behaviour
    {
        bool playing;
        float playStart;
        float oneShotEnd = float.NegativeInfinity;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public bool mute { get; set; }

        public float volume { get; set; } = 1f;

        public float pitch { get; set; } = 1f;

        public bool playOnAwake { get; set; } = true;

        /// <summary>True from Play (or PlayDelayed, PlayOneShot) until Stop, or until the clip's length has
        /// passed in game time (unscaled, as audio ignores the time scale) unless it loops.</summary>
        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled)
                {
                    return false;
                }
                float now = Time.unscaledTime;
                if (now <= oneShotEnd)
                {
                    return true;
                }
                return playing && clip != null && (loop || now <= playStart + Duration(clip));
            }
        }

        public void Play()
        {
            PlayDelayed(0f);
        }

        public void PlayDelayed(float delay)
        {
            if (clip == null)
            {
                return;
            }
            playing = true;
            playStart = Time.unscaledTime + delay;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null)
            {
                return;
            }
            oneShotEnd = Math.Max(oneShotEnd, Time.unscaledTime + Duration(clip));
        }

        public void Stop()
        {
            playing = false;
            oneShotEnd = float.NegativeInfinity;
        }

        float Duration(AudioClip c)
        {
            return pitch == 0f ? float.PositiveInfinity : c.length / Math.Abs(pitch);
        }
    }
}
