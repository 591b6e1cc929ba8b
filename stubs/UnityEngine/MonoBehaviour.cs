// Part of the stand-in for Unity (not Unity): MonoBehaviour, the base of the game's scripts, with coroutines.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            coroutines.Add(coroutine);
            Host.coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this)
            {
                routine.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                coroutine.Stop();
            }
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
