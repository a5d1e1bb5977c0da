/*
 * Records an audit event: the application, the acting user, the service and action, and the
 * object's type and id with a description.
 */
using GALREVAN.Framework.Common;
using GALREVAN.Framework.Logging.Business.Enums;

namespace GALREVAN.Framework.Logging
{
    public interface ILoggingService
    {
        void TrackEvent(Guid applicationId, RequestUser actor, string serviceName, ActionEvent action,
            string objectType, string objectId, string description);
    }
}
