/*
 * Three XP pickup sizes, with explicit values 0 to 2.
 */
namespace Core.Messaging
{
    public enum XpPickupType
    {
        Small = 0,
        Medium = 1,
        Large = 2
    }
}
