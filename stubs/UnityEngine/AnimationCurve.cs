// Part of the stand-in for Unity (not Unity): AnimationCurve, evaluated linearly between keys and clamped outside them.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        [SerializeField] private float m_Time;
        [SerializeField] private float m_Value;

        public float time
        {
            get => m_Time;
        }

        public float value
        {
            get => m_Value;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private Keyframe[] m_Keys;

        public AnimationCurve()
        {
            m_Keys = new Keyframe[0];
        }

        public float Evaluate(float time)
        {
            if (m_Keys == null || m_Keys.Length == 0)
                return 0f;
            if (time <= m_Keys[0].time)
                return m_Keys[0].value;
            for (int i = 1; i < m_Keys.Length; i++)
            {
                if (time <= m_Keys[i].time)
                {
                    Keyframe a = m_Keys[i - 1];
                    Keyframe b = m_Keys[i];
                    float span = b.time - a.time;
                    if (span <= 0f)
                        return b.value;
                    // This stub interpolates linearly between keys, unlike Unity, which
                    // interpolates using each key's tangents.
                    return a.value + (b.value - a.value) * ((time - a.time) / span);
                }
            }
            return m_Keys[m_Keys.Length - 1].value;
        }
    }
}
