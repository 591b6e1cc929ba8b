/*
 * The melee hit is applied only if the target is still in damage range when the payload lands.
 */
using Pawn.Player;

namespace Pawn.Enemies.Combat
{
  public class EnemyCombatMelee : EnemyCombat
  {
    protected override void DeliverPayload (WeaponData weapon)
    {
      if(CheckTargetDamageRange()) base.DeliverPayload(weapon);
    }
  }
}
