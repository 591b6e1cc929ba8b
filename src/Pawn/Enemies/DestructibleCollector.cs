/*
 * Collector specialized for Destructible objects, adding no members of its own.
 */
namespace Pawn.Enemies
{
    public class DestructibleCollector : Collector<Destructible>
    {
    }
}
