/*
 * Keeps live connections in a concurrent map from connection id to application id. The hub adds
 * each connection on connect and removes it on disconnect, and broadcasts read the ids for an
 * application.
 */
using System.Collections.Concurrent;

namespace GALREVAN.Framework.SignalRUtils
{
    public class UserConnectionManager : IUserConnectionManager
    {
        /// <summary>
        /// Keyed by connection id, so each connection belongs to exactly one application.
        /// </summary>
        private readonly ConcurrentDictionary<string, Guid> _connections = new ConcurrentDictionary<string, Guid>();

        public void KeepUserConnection(Guid applicationId, string connectionId)
        {
            // Keeping a connection again moves it to the new application.
            _connections[connectionId] = applicationId;
        }

        public void RemoveUserConnection(string connectionId)
        {
            _connections.TryRemove(connectionId, out _);
        }

        public List<string> GetUserConnections(Guid applicationId)
        {
            // Scans every connection and returns a copy, so later changes to the map don't alter
            // the list.
            return _connections.Where(x => x.Value == applicationId).Select(x => x.Key).ToList();
        }
    }
}
