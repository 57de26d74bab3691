// Stand-in for Unity's UnityEngine animation types: Animation, AnimationClip, Animator (+state and clip info), AnimationCurve. They keep their state; nothing moves.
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
        internal string playing;

        public void AddClip(AnimationClip clip, string newName) => clips[newName] = clip;

        public bool Play()
        {
            if (clip == null)
                return false;
            return Start(clip.name);
        }

        public bool Play(string animation)
        {
            if (!clips.ContainsKey(animation) && (clip == null || clip.name != animation))
                return false;
            return Start(animation);
        }

        bool Start(string name)
        {
            playing = name;
            isPlaying = true;
            return true;
        }

        public void Stop()
        {
            playing = null;
            isPlaying = false;
        }
    }

    public struct AnimatorStateInfo
    {
        readonly int hash;

        internal AnimatorStateInfo(int hash) { this.hash = hash; }

        public float length => 1f;

        public bool IsName(string name) => Animator.StringToHash(name) == hash;
    }

    public struct AnimatorClipInfo
    {
    }

    public class Animator : Behaviour
    {
        int? state;
        internal readonly List<string> triggers = new List<string>();

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) =>
            Play(StringToHash(stateName), layer, normalizedTime);

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) => state = stateNameHash;

        public void SetTrigger(string name)
        {
            if (!triggers.Contains(name))
                triggers.Add(name);
        }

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

    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys { get; set; }

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }

        // Hermite interpolation between the keys around time; clamped outside them.
        public float Evaluate(float time)
        {
            if (keys.Length == 0)
                return 0f;
            if (time <= keys[0].time)
                return keys[0].value;
            Keyframe last = keys[keys.Length - 1];
            if (time >= last.time)
                return last.value;
            int i = 1;
            while (keys[i].time < time)
                i++;
            Keyframe a = keys[i - 1], b = keys[i];
            float dt = b.time - a.time;
            float t = (time - a.time) / dt;
            float t2 = t * t, t3 = t2 * t;
            return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * a.outTangent * dt
                + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * b.inTangent * dt;
        }
    }
}
