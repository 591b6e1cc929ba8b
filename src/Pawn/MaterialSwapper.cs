/*
 * Swaps every collected child renderer between one shared swap material and its own recorded
 * materials. It also drives a glow on the recorded materials through shader properties. Renderers
 * are gathered at the end of the first enabled frame, and swapping does nothing until then.
 * FadeOutGlowEffect ramps the glow down in a coroutine that disabling cancels.
 */
using System.Collections;
using System.Collections.Generic;
using TeppichsTools.Time;
using UnityEngine;

namespace Pawn
{
    public class MaterialSwapper : MonoBehaviour
    {
        [SerializeField] private List<Renderer> renderers = new List<Renderer>();
        [SerializeField] private Material swapMaterial;
        [SerializeField] private List<Renderer> ignoredRenderers = new List<Renderer>();
        /// <summary>
        /// ResetMaterial restores these recorded arrays and the glow setters edit them, so glow
        /// changes stay on them while the swap material shows.
        /// </summary>
        private readonly Dictionary<Renderer, Material[]> originalMaterials = new Dictionary<Renderer, Material[]>();

        private bool initialized;
        private Coroutine fadeEffect;

        private void OnEnable()
        {
            if (!initialized)
                Initialize();
        }

        private IEnumerator CollectRenderers()
        {
            yield return new WaitForEndOfFrame();
            renderers.Clear();
            renderers.AddRange(GetComponentsInChildren<MeshRenderer>());
            renderers.AddRange(GetComponentsInChildren<SkinnedMeshRenderer>());

            foreach (Renderer renderer in ignoredRenderers)
            {
                if (renderers.Contains(renderer))
                    renderers.Remove(renderer);
            }

            foreach (Renderer renderer in renderers)
            {
                originalMaterials[renderer] = renderer.materials;
            }

            // If the object is disabled before this line, OnDisable stops the coroutine,
            // initialized stays false, and the next OnEnable collects again.
            initialized = true;
        }

        private void OnDisable()
        {
            StopAllCoroutines();
            // Cleared so a later FadeOutGlowEffect does not stop a coroutine that
            // StopAllCoroutines has already ended.
            fadeEffect = null;
        }

        public void Initialize()
        {
            StartCoroutine(CollectRenderers());
        }

        public void UseSwapMaterial()
        {
            SwapMaterialsForRenderers();
        }

        public void ResetMaterial()
        {
            SwapMaterialsForRenderers(false);
        }

        private void SwapMaterialsForRenderers(bool useSwapMaterial = true)
        {
            if (!initialized)
                return;

            ForAllRenderers(renderer =>
            {
                if (renderer == null)
                    return;

                // Swapping replaces each renderer's whole array with a single swap material.
                Material[] newMaterials = useSwapMaterial ? new[] { swapMaterial } : originalMaterials[renderer];
                renderer.materials = newMaterials;
            });
        }

        private void ForAllRenderers(System.Action<Renderer> rendererAction)
        {
            foreach (Renderer renderer in renderers)
                rendererAction?.Invoke(renderer);
        }

        public void ActivateGlowEffect(Color color)
        {
            SetEffectColor(color);
            SetEffectValue(1);
        }

        public void FadeOutGlowEffect(float duration = 0.5f)
        {
            if (fadeEffect != null)
                StopCoroutine(fadeEffect);

            // A coroutine cannot start on an inactive object, so while disabled the glow keeps its
            // current value.
            if (isActiveAndEnabled)
                fadeEffect = StartCoroutine(FadeEffect(duration));
        }

        private void SetEffectValue(float value)
        {
            ForAllRenderers(renderer =>
            {
                foreach (Material mat in originalMaterials[renderer])
                {
                    mat.SetFloat("_EffectToggle", value);
                }
            });
        }

        private void SetEffectColor(Color color)
        {
            ForAllRenderers(renderer =>
            {
                foreach (Material mat in originalMaterials[renderer])
                {
                    mat.SetColor("_EffectColor", color);
                }
            });
        }

        private IEnumerator FadeEffect(float duration)
        {
            Ticker ticker = new Ticker(duration);
            while (ticker.Tick(UnityEngine.Time.deltaTime) == false)
            {
                // The glow falls from 1 toward 0: with duration 0.5 and 0.2 remaining the value is
                // 0.4. The final call forces exactly 0.
                SetEffectValue(ticker.Remaining / duration);
                yield return null;
            }
            SetEffectValue(0);
        }
    }
}
