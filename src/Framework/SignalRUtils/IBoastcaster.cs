/*
 * Sends one item or a list, with an action, to every connection of one application.
 */
using GALREVAN.Framework.SignalRUtils.Enums;

namespace GALREVAN.Framework.SignalRUtils
{
    public interface IBoastcaster<T>
    {
        Task BoardcastToEveryone(Guid applicationId, SignalActionEnum action, T data);
        Task BoardcastToEveryone(Guid applicationId, SignalActionEnum action, IEnumerable<T> data);
    }
}
