/*
 * Names the kinds of change an audit log entry records.
 */
namespace GALREVAN.Framework.Logging.Business.Enums
{
    public enum ActionEvent
    {
        EVENT_UPDATE,
        EVENT_DELETE
    }
}
