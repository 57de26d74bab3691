// Stand-in for Unity's UnityEngine animation types: Animation, AnimationClip, Animator (+state and clip info). They keep their state; nothing moves.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();

        public AnimationClip clip { get; set; }
        public bool isPlaying { get; private set; }

        public void AddClip(AnimationClip clip, string newName) => clips[newName] = clip;

        public bool Play() => clip != null && (isPlaying = true);

        public bool Play(string animation) => (clips.ContainsKey(animation) || clip != null && clip.name == animation) && (isPlaying = true);

        public void Stop() => isPlaying = false;
    }

    public struct AnimatorStateInfo
    {
        readonly int hash;

        internal AnimatorStateInfo(int hash) { this.hash = hash; }

        /// <summary>
        /// Always 1 here, where Unity gives the current state's length in seconds.
        /// </summary>
        public float length => 1f;

        public bool IsName(string name) => Animator.StringToHash(name) == hash;
    }

    public struct AnimatorClipInfo
    {
    }

    public class Animator : Behaviour
    {
        int? state;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) =>
            Play(StringToHash(stateName), layer, normalizedTime);

        /// <summary>
        /// Layer and normalized time are ignored here; only the state hash is kept.
        /// </summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) => state = stateNameHash;

        /// <summary>
        /// Does nothing here; Unity sets the named trigger parameter.
        /// </summary>
        public void SetTrigger(string name) { }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state ?? 0);

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) =>
            state.HasValue ? new[] { new AnimatorClipInfo() } : new AnimatorClipInfo[0];

        // CRC-32 of the name, as Unity hashes state names.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (char c in name ?? "")
            {
                crc ^= (byte)c;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return (int)~crc;
        }
    }
}
