// Part of the stand-in for Unity's Localization package (not Unity): no string tables; GetLocalizedString returns the entry it was given.
using System;

namespace UnityEngine.Localization
{
    [Serializable]
    public class LocalizedString
    {
        [SerializeField] private string m_Entry;

        public string GetLocalizedString()
        {
            return m_Entry ?? "";
        }
    }
}
