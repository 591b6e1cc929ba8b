/*
 * Cuts incoming damage when the hit comes from inside a cone in front of the enemy, then hands the
 * damage to the base handler. The cone test flattens the direction to the origin onto the XZ plane
 * and compares its dot product with the enemy's forward vector against the cosine of half the
 * shield angle. Editor gizmos draw the cone's two edges.
 */
using UnityEngine;

namespace Pawn.Enemies.ConcreteEnemies
{
    public class AegisAttackingEnemy : AttackingEnemy
    {
        [Range(0f, 1f)]
        [SerializeField] private float damageReduction = 0.5f;
        [Range(0f, 180f)]
        [SerializeField] private float shieldAngle = 90f;
        
        public override void ReceiveDamage(DamageData damageData)
        {
            if (damageData.useOrigin)
            {
                Vector3 targetDir = damageData.origin - transform.position;
                Vector3 targetDirXZ = new Vector3(targetDir.x, 0, targetDir.z);
                Vector3 targetDirXZNormalized = targetDirXZ.normalized;
        
                float dotProduct = Vector3.Dot(transform.forward, targetDirXZNormalized);
        
                // With shieldAngle 90 the threshold is cos(45°) ≈ 0.707, so origins up to 45°
                // either side of forward are shielded; at 180 the threshold is 0 and the whole
                // front half counts.
                if (dotProduct >= Mathf.Cos(shieldAngle * 0.5f * Mathf.Deg2Rad))
                {
                    // A damageReduction of 0.5 halves the hit, and 1 blocks it entirely.
                    damageData.amount *= (1 - damageReduction);
                }
            }

            base.ReceiveDamage(damageData);
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.green;
            Gizmos.DrawRay(transform.position + Vector3.up, Quaternion.AngleAxis(shieldAngle * 0.5f, Vector3.up) * transform.forward * 5);
            Gizmos.DrawRay(transform.position + Vector3.up, Quaternion.AngleAxis(shieldAngle * 0.5f, Vector3.down) * transform.forward * 5);

        }
    }
}
