/*
 * Melee sweep attack. ShowTelegraph shows the attack sector. DeliverPayload hides it and, if the
 * target is in damage range, starts a coroutine. That coroutine casts one ray per physics step,
 * turning from +attackAngle/2 to -attackAngle/2 and dealing damage at most once per swipe.
 */
using System.Collections;
using Core;
using JetBrains.Annotations;
using Pawn.Player;
using UnityEngine;
using UnityEngine.UI;

namespace Pawn.Enemies.Combat
{
    public class EnemyCombatSwipe : EnemyCombat
    {
        [SerializeField] private float attackAngle = 90f;
        public float attackRotationSpeed = 5f;
        public float baseAngle;
        /// <summary>
        /// OnEnable sets this to attackAngle/2 before any swipe, so the -45 start value is never
        /// used for a sweep.
        /// </summary>
        private float currentAttackAngle = -45f;
        private bool hasDamageDone;
        [SerializeField] private Image telegraph;

        protected override void OnValidate()
        {
            base.OnValidate();
            telegraph = GetComponentInChildren<Image>();
        }

        [PublicAPI]
        private void OnEnable()
        {
            telegraph.gameObject.SetActive(false);
            ResetAttackAngle();
        }

        private IEnumerator Swipe()
        {
            // With attackAngle 90 and speed 5, the angle runs 45, 40, down to -45, which is 19
            // rays over 19 physics steps. A negative speed mirrors the sweep to the other side.
            while (currentAttackAngle >= -attackAngle / 2f)
            {
                Vector3 rayDir = Quaternion.AngleAxis(
                             baseAngle + currentAttackAngle * Mathf.Sign(attackRotationSpeed),
                             transform.up) *
                         transform.forward * weaponData.damageRange;
                // Rays start one unit above the enemy's position and reach damageRange.
                Debug.DrawRay(transform.position + new Vector3(0, 1, 0), rayDir, Color.red, .5f);
                
                // hasDamageDone stops later rays in the same sweep from hitting the player again.
                if (!hasDamageDone &&
                    Physics.Raycast(transform.position + new Vector3(0, 1, 0), rayDir, rayDir.magnitude, LayerMaskProvider.PlayerLayerMask))
                {
                    base.DeliverPayload(weaponData);
                    hasDamageDone = true;
                }

                currentAttackAngle -= Mathf.Abs(attackRotationSpeed);

                yield return new WaitForFixedUpdate();
            }
            // Resetting here readies the next swipe to start from the far edge again.
            ResetAttackAngle();
            hasDamageDone = false;

            yield return null;
        }

        private void ResetAttackAngle()
        {
            currentAttackAngle = attackAngle / 2f;
        }

        [PublicAPI]
        public void ShowTelegraph()
        {
            telegraph.gameObject.SetActive(true);
            float range = weaponData.damageRange;
            // Size is the diameter, twice damageRange. The fill is the fraction of a full circle,
            // so 90 degrees fills 0.25.
            telegraph.rectTransform.sizeDelta = new Vector2(range * 2, range * 2);
            telegraph.fillAmount = attackAngle / 360f;
            // Turns the filled sector so that it is centred on baseAngle, matching the sweep.
            telegraph.rectTransform.localRotation = Quaternion.Euler(0, 0, 180 - baseAngle + 0.5f * attackAngle);
        }

        protected override void DeliverPayload(WeaponData weapon)
        {
            telegraph.gameObject.SetActive(false);
            if (CheckTargetDamageRange())
            {
                StartCoroutine(Swipe());
            }
        }
    }
}
