using Microsoft.AspNetCore.Http;

namespace GALREVAN.Framework.Common
{
    /// <summary>
    /// The caller, as the sign-in gateway names it in the X-User-Id and X-Application-Id headers.
    /// </summary>
    public class RequestUser
    {
        public Guid UserId { get; set; }
        public Guid ApplicationId { get; set; }

        /// <summary>
        /// Null when X-User-Id is missing or not a Guid.
        /// </summary>
        public static RequestUser FromHeaders(IHeaderDictionary headers)
        {
            if (!Guid.TryParse(headers["X-User-Id"].ToString(), out var userId))
            {
                return null;
            }
            Guid.TryParse(headers["X-Application-Id"].ToString(), out var applicationId);
            return new RequestUser { UserId = userId, ApplicationId = applicationId };
        }
    }
}
