/*
 * Gives the actions sent with a broadcast, so clients know whether data was added, updated or
 * deleted.
 */
namespace GALREVAN.Framework.SignalRUtils.Enums
{
    public enum SignalActionEnum
    {
        EVENT_ADD_NEW,
        EVENT_UPDATE,
        EVENT_HARD_DELETE
    }
}
