/*
 * A plain value bundle of duration, range, damage, critical chance and multiplier, and area of
 * effect for a rectangular laser.
 */
namespace Pawn.Effects.Senders.Users
{
    public struct LaserRectangleShapeData
    {
        public float duration;
        public float range;
        public float damage;
        public float criticalChance;
        public float criticalMultiplier;
        public float areaOfEffect;
    }
}
