// Stand-in for FMOD (FMODUnity, FMOD, FMOD.Studio): no sound is made. An emitter only knows whether
// it is playing; its event's length, which a bank would give, is set by the scene in milliseconds.
using UnityEngine;

namespace FMODUnity
{
    public class StudioEventEmitter : MonoBehaviour
    {
        /// <summary>The event's length in ms; 0 plays until stopped.</summary>
        public int length;
        public bool OverrideAttenuation;
        public float OverrideMinDistance, OverrideMaxDistance;
        bool playing;
        float startTime;

        public FMOD.Studio.EventDescription EventDescription => new FMOD.Studio.EventDescription(length);

        public void Play()
        {
            playing = true;
            startTime = Time.time;
        }

        public void Stop() => playing = false;

        /// <summary>An event with a length stops by itself once that time has passed.</summary>
        public bool IsPlaying() => playing && (length == 0 || Time.time - startTime < length / 1000f - 1e-4f);
    }
}

namespace FMOD
{
    public enum RESULT { OK }
}

namespace FMOD.Studio
{
    public struct EventDescription
    {
        readonly int length;
        internal EventDescription(int length) => this.length = length;

        public RESULT getLength(out int length)
        {
            length = this.length;
            return RESULT.OK;
        }
    }
}
