/*
 * Kinds of resource reported through TrackingMessageBus.ResourceCollected.
 */
namespace Tracking
{
    public enum ResourcePickupType
    {
        Health,
        Estate
    }
}
