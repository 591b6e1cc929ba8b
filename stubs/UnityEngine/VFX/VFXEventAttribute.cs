// Part of the stand-in for Unity's Visual Effect Graph (not Unity): VFXEventAttribute, a holder of event values.
using System.Collections.Generic;

namespace UnityEngine.VFX
{
    public class VFXEventAttribute
    {
        private readonly Dictionary<string, Vector3> m_Vector3s = new Dictionary<string, Vector3>();

        public void SetVector3(string name, Vector3 v)
        {
            m_Vector3s[name] = v;
        }

        public Vector3 GetVector3(string name)
        {
            return m_Vector3s.TryGetValue(name, out Vector3 v) ? v : Vector3.zero;
        }
    }
}
