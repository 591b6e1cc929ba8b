/*
 * Ability categories with explicit numeric values, so the stored numbers stay the same if members
 * are reordered.
 */
namespace Pawn.Effects.Abilities
{
    public enum AbilityType
    {
        Module = 10,
        Weapon = 20,
        Fallback = 100
    }
}
