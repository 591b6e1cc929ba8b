/*
 * Enemy ranks numbered implicitly from 0 to 2, Normal to Gamma.
 */
namespace Pawn.Enemies
{
    public enum EnemyRank
    {
        Normal, Alpha, Gamma
    }
}
