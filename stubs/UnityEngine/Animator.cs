// Part of the stand-in for Unity (not Unity): Animator and Animation, plain holders of what is set on them.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private static readonly uint[] s_CrcTable = BuildCrcTable();

        private readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        private readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        private readonly List<string> m_Layers = new List<string> { "Base Layer" };

        public float speed { get; set; } = 1f;

        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
                crc = s_CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return (int)(crc ^ 0xFFFFFFFFu);
        }

        private static uint[] BuildCrcTable()
        {
            uint[] table = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint c = i;
                for (int k = 0; k < 8; k++)
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                table[i] = c;
            }
            return table;
        }

        public void SetBool(string name, bool value)
        {
            SetBool(StringToHash(name), value);
        }

        public void SetBool(int id, bool value)
        {
            m_Bools[id] = value;
        }

        public bool GetBool(string name)
        {
            return GetBool(StringToHash(name));
        }

        public bool GetBool(int id)
        {
            return m_Bools.TryGetValue(id, out bool value) && value;
        }

        public void SetFloat(string name, float value)
        {
            SetFloat(StringToHash(name), value);
        }

        public void SetFloat(int id, float value)
        {
            m_Floats[id] = value;
        }

        public float GetFloat(string name)
        {
            return GetFloat(StringToHash(name));
        }

        public float GetFloat(int id)
        {
            return m_Floats.TryGetValue(id, out float value) ? value : 0f;
        }

        public void SetTrigger(string name)
        {
            SetTrigger(StringToHash(name));
        }

        public void SetTrigger(int id)
        {
            // In this stub a trigger stays set until changed. Unity resets a trigger once a
            // transition consumes it.
            m_Bools[id] = true;
        }

        public int GetLayerIndex(string layerName)
        {
            // In this stub an unknown layer name is added and gets a new index. Unity returns -1
            // for a layer the controller lacks.
            int index = m_Layers.IndexOf(layerName);
            if (index < 0)
            {
                m_Layers.Add(layerName);
                index = m_Layers.Count - 1;
            }
            return index;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(StringToHash(stateName), layer, normalizedTime);
        }

        /// <summary>
        /// In this stub the body is empty and no state changes, unlike Unity, which switches to the
        /// named state.
        /// </summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
        }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }

        public bool Play()
        {
            isPlaying = true;
            return true;
        }
    }
}
