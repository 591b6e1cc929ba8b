// Part of the stand-in for Unity's Visual Effect Graph (not Unity): VisualEffect, a holder of the values set on it.
// Stand-in rule for the output event: a VisualEffect starts playing when it is enabled (Unity's default initial
// event) and again on Play(); once the float "Lifetime" set on it (SetFloat("Lifetime", x)) has passed in scaled
// time since then, it sends one output event to every enabled VFXOutputEventAbstractHandler on its GameObject.
// Stop() ends the play without an event. Without a "Lifetime" value no event is ever sent.
using System.Collections.Generic;
using UnityEngine.VFX.Utility;

namespace UnityEngine.VFX
{
    public class VisualEffect : Behaviour
    {
        private const string LifetimeName = "Lifetime";

        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Vector3> m_Vector3s = new Dictionary<string, Vector3>();

        private bool m_Playing;
        private bool m_EventSent;
        private float m_PlayTime;

        public void SetFloat(string name, float f)
        {
            m_Floats[name] = f;
        }

        public float GetFloat(string name)
        {
            return m_Floats.TryGetValue(name, out float f) ? f : 0f;
        }

        public void SetVector3(string name, Vector3 v)
        {
            m_Vector3s[name] = v;
        }

        public void Play()
        {
            m_Playing = true;
            m_EventSent = false;
            m_PlayTime = 0f;
        }

        private void OnEnable()
        {
            Play();
        }

        private void Update()
        {
            if (!m_Playing || m_EventSent)
                return;
            m_PlayTime += Time.deltaTime;
            if (!m_Floats.TryGetValue(LifetimeName, out float lifetime) || m_PlayTime < lifetime)
                return;
            m_EventSent = true;
            VFXEventAttribute eventAttribute = new VFXEventAttribute();
            foreach (VFXOutputEventAbstractHandler handler in GetComponents<VFXOutputEventAbstractHandler>())
            {
                if (handler.isActiveAndEnabled)
                    handler.OnVFXOutputEvent(eventAttribute);
            }
        }
    }
}
