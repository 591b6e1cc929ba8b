/*
 * A breakable object that joins the effect system as an effect receiver: damage of any amount
 * spawns a currency pickup at its position, plays the shatter audio event and deactivates the
 * object. Every other receiver call (heal, knockback, invulnerability, movement block, modifiers,
 * stun, freeze) does nothing, and removing modifiers by source reports false.
 */
using Audio;
using Core.Messaging;
using Pawn.Effects;
using Pawn.Stats;
using UnityEngine;

namespace Pawn.Enemies
{
    public class Destructible : MonoBehaviour, IEffectReceiver
    {
        [SerializeField]
        [Min(0f)]
        public float getHitRadius = 1f;

        [SerializeField] [HideInInspector] public EffectInvoker effectInvoker;
        [SerializeField] private AudioClip shatterClip;
        [SerializeField] private AudioEvent shatterAudio;

        public Transform Transform { get; private set; }

        private void Awake()
        {
            // Cached here and read in ReceiveDamage, so damage must not arrive before Awake has
            // run.
            Transform = transform;
        }

        private void OnValidate()
        {
            effectInvoker = GetComponent<EffectInvoker>();
        }

        public void ReceiveDamage(DamageData damageData)
        {
            // The pickup and audio are sent before SetActive(false), while the object is still
            // active and its position is valid.
            GameplayMessageBus.InvokeSpawnCurrencyPickup(Transform.position);
            AudioMessageBus.InvokePlayAudioEvent(shatterAudio);
            gameObject.SetActive(false);
        }

        public void Heal(float amount, ModifierType modifierType = ModifierType.Flat, bool invokeEvent = true)
        {
        }

        public void ApplyKnockback(KnockbackData knockbackData)
        {
        }

        public void AddInvulnerable()
        {
        }

        public void RemoveInvulnerable()
        {
        }

        public void AddMovementBlock()
        {
        }

        public void RemoveMovementBlock()
        {
        }

        public void AddModifier(StatName statName, Modifier modifier)
        {
        }

        public void RemoveModifier(StatName statName, Modifier modifier)
        {
        }

        public bool RemoveAllModifierFromSource(object source)
        {
            return false;
        }

        public void AddStun()
        {
        }

        public void RemoveStun()
        {
        }

        public void AddFreeze()
        {
        }

        public void RemoveFreeze()
        {
        }
    }
}
