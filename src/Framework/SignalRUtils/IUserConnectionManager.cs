/*
 * Tracks which application each live connection belongs to, so broadcasts can reach one
 * application's clients.
 */
namespace GALREVAN.Framework.SignalRUtils
{
    public interface IUserConnectionManager
    {
        void KeepUserConnection(Guid applicationId, string connectionId);
        void RemoveUserConnection(string connectionId);
        List<string> GetUserConnections(Guid applicationId);
    }
}
