/*
 * Declares DamageData, a damage payload with a critical flag and an optional origin, and
 * IEffectReceiver, the contract for objects that take stat modifiers, damage, healing, knockback
 * and status changes.
 */
using Pawn.Stats;
using UnityEngine;

public struct DamageData
{
    public float amount;
    public bool isCritical;

    public bool useOrigin;
    public Vector3 origin;
}

namespace Pawn.Effects
{
    public interface IEffectReceiver
    {
        public Transform Transform { get; }
        public void AddModifier(StatName statName, Modifier modifier);
        public void RemoveModifier(StatName statName, Modifier modifier);
        public bool RemoveAllModifierFromSource(object source);
        public void ReceiveDamage(DamageData damageData);
        /// <summary>
        /// Heal defaults to a flat amount and to raising its event.
        /// </summary>
        public void Heal(float amount, ModifierType modifierType = ModifierType.Flat, bool invokeEvent = true);
        public void ApplyKnockback(KnockbackData knockbackData);
        /// <summary>
        /// Invulnerability, movement block, stun and freeze each come as an Add and Remove pair.
        /// </summary>
        public void AddInvulnerable();
        public void RemoveInvulnerable();
        public void AddMovementBlock();
        public void RemoveMovementBlock();
        public void AddStun();
        public void RemoveStun();
        public void AddFreeze();
        public void RemoveFreeze();
    }
}
