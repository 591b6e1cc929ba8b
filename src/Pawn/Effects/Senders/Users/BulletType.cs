/*
 * Bullet kinds numbered implicitly from 0 to 4, so reordering them changes the stored values.
 */
namespace Pawn.Effects.Senders.Users
{
    public enum BulletType
    {
        Gun,
        Laser,
        Photon,
        GatlingImpact,
        PlasmaNova
    }
}
