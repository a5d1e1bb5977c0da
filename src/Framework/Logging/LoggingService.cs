/*
 * Writes each audit event as one information-level entry through the standard ILogger, so it lands
 * wherever logging is configured. The tests read it back from the captured log.
 */
using Microsoft.Extensions.Logging;
using GALREVAN.Framework.Common;
using GALREVAN.Framework.Logging.Business.Enums;

namespace GALREVAN.Framework.Logging
{
    public class LoggingService : ILoggingService
    {
        private readonly ILogger<LoggingService> _logger;

        public LoggingService(ILogger<LoggingService> logger)
        {
            _logger = logger;
        }

        public void TrackEvent(Guid applicationId, RequestUser actor, string serviceName, ActionEvent action,
            string objectType, string objectId, string description)
        {
            // The bracketed fields follow the argument order below. The tests look for a category
            // delete in exactly this layout, as
            // "[app:…][user:…][BaseService][EVENT_DELETE][BaseCategory:id] …".
            _logger.LogInformation("Audit [app:{ApplicationId}][user:{UserId}][{ServiceName}][{Action}][{ObjectType}:{ObjectId}] {Description}",
                applicationId, actor.UserId, serviceName, action, objectType, objectId, description);
        }
    }
}
