using Microsoft.AspNetCore.SignalR;
using GALREVAN.Framework.Common;

namespace GALREVAN.Framework.SignalRUtils
{
    /// <summary>
    /// Records each connection under the caller's application (from the same identity headers as
    /// the HTTP API) and forgets it when the client leaves.
    /// </summary>
    public class UserManagerBaseHub : Hub
    {
        private readonly IUserConnectionManager _userConnectionManager;

        public UserManagerBaseHub(IUserConnectionManager userConnectionManager)
        {
            _userConnectionManager = userConnectionManager;
        }

        public override async Task OnConnectedAsync()
        {
            var user = RequestUser.FromHeaders(Context.GetHttpContext().Request.Headers);
            if (user == null)
            {
                Context.Abort();
                return;
            }
            _userConnectionManager.KeepUserConnection(user.ApplicationId, Context.ConnectionId);
            await base.OnConnectedAsync();
        }

        public override async Task OnDisconnectedAsync(Exception exception)
        {
            _userConnectionManager.RemoveUserConnection(Context.ConnectionId);
            await base.OnDisconnectedAsync(exception);
        }
    }
}
