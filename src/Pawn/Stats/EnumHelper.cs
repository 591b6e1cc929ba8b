/*
 * Extension that maps a resource to the stat that caps it. Only Health has a mapping, to
 * MaxHealth; every other value throws ArgumentOutOfRangeException.
 */
using System;
using UnityEngine.Serialization;

namespace Pawn.Stats
{
    public static class EnumHelper
    {
        public static StatName GetStatNameFromResourceName(this ResourceName resourceName)
        {
            switch (resourceName)
            {
                case ResourceName.Health:
                    return StatName.MaxHealth;
                default:
                    throw new ArgumentOutOfRangeException(nameof(resourceName), resourceName, null);
            }
        }
    }
}
