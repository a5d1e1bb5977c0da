/*
 * Pushes a change to SignalR clients. It asks the connection manager for the connections filed
 * under an application and sends them the hub name as the client method, with the action and the
 * data as its two arguments. The single and list overloads differ only in the data passed on.
 */
using Microsoft.AspNetCore.SignalR;
using GALREVAN.Framework.SignalRUtils.Enums;

namespace GALREVAN.Framework.SignalRUtils
{
    /// <summary>
    /// Sends the message named by the hub name, with the action and the data, to every connection
    /// of one application.
    /// </summary>
    public abstract class BoastcasterBase<T, THub> where THub : Hub
    {
        /// <summary>
        /// Also the client method name that receivers subscribe to.
        /// </summary>
        private readonly string _hubName;
        private readonly IHubContext<THub> _hubContext;
        private readonly IUserConnectionManager _userConnectionManager;

        protected BoastcasterBase(string hubName, IHubContext<THub> hubContext, IUserConnectionManager userConnectionManager)
        {
            _hubName = hubName;
            _hubContext = hubContext;
            _userConnectionManager = userConnectionManager;
        }

        public Task BoardcastToEveryone(Guid applicationId, SignalActionEnum action, T data)
        {
            return Send(applicationId, action, data);
        }

        public Task BoardcastToEveryone(Guid applicationId, SignalActionEnum action, IEnumerable<T> data)
        {
            return Send(applicationId, action, data);
        }

        private Task Send(Guid applicationId, SignalActionEnum action, object data)
        {
            // A snapshot taken at send time; an application with no connections gets an empty
            // list.
            var connections = _userConnectionManager.GetUserConnections(applicationId);
            return _hubContext.Clients.Clients(connections).SendAsync(_hubName, action, data);
        }
    }
}
