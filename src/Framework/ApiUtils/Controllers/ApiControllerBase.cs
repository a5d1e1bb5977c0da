using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using GALREVAN.Framework.Common;
using GALREVAN.Framework.Common.Exceptions;
using GALREVAN.Framework.Common.Responses;

namespace GALREVAN.Framework.ApiUtils.Controllers
{
    public abstract class ApiControllerBase : ControllerBase
    {
        private readonly ILogger _logger;

        protected ApiControllerBase(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Runs an action for the caller named by the identity headers (401 without a valid
        /// X-User-Id), with the optional X-App-Id as the application to act on. A result that is
        /// already a Response goes out as it is; any other is wrapped in ResponseObject.
        /// </summary>
        protected async Task<IActionResult> ExecuteFunction<T>(Func<RequestUser, Guid?, Task<T>> function)
        {
            var user = RequestUser.FromHeaders(Request.Headers);
            if (user == null)
            {
                return Unauthorized();
            }
            Guid? appId = Guid.TryParse(Request.Headers["X-App-Id"].ToString(), out var id) ? id : null;
            try
            {
                var result = await function(user, appId);
                return Ok(result is Response ? result : new ResponseObject<T>(result));
            }
            catch (Exception ex) when (ex is ArgumentException || ex is ServiceException)
            {
                _logger.LogWarning("{Path}: {Message}", Request.Path, ex.Message);
                return BadRequest(new Response(StatusCodes.Status400BadRequest, ex.Message));
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "{Path} failed", Request.Path);
                return StatusCode(StatusCodes.Status500InternalServerError, new Response(StatusCodes.Status500InternalServerError, ex.Message));
            }
        }
    }
}
