/*
 * Static event that lets any code announce a boss pawn's arrival to all subscribers.
 */
using System;

namespace Pawn
{
    public static class BossMessageBus
    {
        public static event Action<Pawn> BossArrival;

        public static void InvokeBossArrival(Pawn pawn)
        {
            BossArrival?.Invoke(pawn);
        }
    }
}
