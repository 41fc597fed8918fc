// Stand-in for UnityEngine's AnimationCurve and Keyframe (Unity is not here): hermite keys, evaluated clamped to the ends.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float _time, float _value, float _inTangent, float _outTangent)
        {
            time = _time;
            value = _value;
            inTangent = _inTangent;
            outTangent = _outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        Keyframe[] m_Keys;

        public AnimationCurve(params Keyframe[] _keys)
        {
            keys = _keys;
        }

        public Keyframe[] keys
        {
            get { return (Keyframe[])m_Keys.Clone(); }
            set
            {
                m_Keys = (Keyframe[])(value ?? new Keyframe[0]).Clone();
                Array.Sort(m_Keys, (_a, _b) => _a.time.CompareTo(_b.time));
            }
        }

        public static AnimationCurve Linear(float _timeStart, float _valueStart, float _timeEnd, float _valueEnd)
        {
            float slope = _timeEnd != _timeStart ? (_valueEnd - _valueStart) / (_timeEnd - _timeStart) : 0f;
            return new AnimationCurve(new Keyframe(_timeStart, _valueStart, 0f, slope), new Keyframe(_timeEnd, _valueEnd, slope, 0f));
        }

        /// <summary>
        /// Always clamps outside the keys and ignores tangent weights, unlike Unity's curve, which
        /// also has preWrapMode, postWrapMode and weighted keys.
        /// </summary>
        public float Evaluate(float _time)
        {
            if (m_Keys.Length == 0)
            {
                return 0f;
            }
            if (_time <= m_Keys[0].time)
            {
                return m_Keys[0].value;
            }
            Keyframe last = m_Keys[m_Keys.Length - 1];
            if (_time >= last.time)
            {
                return last.value;
            }
            int i = 1;
            while (m_Keys[i].time < _time)
            {
                i++;
            }
            Keyframe k0 = m_Keys[i - 1], k1 = m_Keys[i];
            float dt = k1.time - k0.time;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
            {
                return k0.value;
            }
            float s = (_time - k0.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * dt * k0.outTangent
                + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * dt * k1.inTangent;
        }
    }
}
