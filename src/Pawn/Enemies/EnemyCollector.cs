/*
 * A non-generic Collector for enemies, which Enemy requires as a component.
 */
namespace Pawn.Enemies
{
    public class EnemyCollector : Collector<Enemy> { }
}
