// Stand-in for the engine's AudioSource: Play prints the clip, 2D or 3D at the speaker's
// position; it plays for the clip's length, or until Stop while loop is set.
using System;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private bool playing;
        private double startedAt;

        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public float spatialBlend;
        public bool loop;

        public bool isPlaying => playing && (loop || clip == null || World.Now < startedAt + clip.length);

        public void Play()
        {
            playing = true;
            startedAt = World.Now;
            string clipName = clip != null ? clip.name : "(none)";
            Vector3 at = transform.position;
            Console.WriteLine(spatialBlend > 0f
                ? FormattableString.Invariant($"audio: {clipName} 3D at ({at.x:0.##}, {at.y:0.##})")
                : $"audio: {clipName} 2D");
        }

        public void Stop() => playing = false;
    }
}
