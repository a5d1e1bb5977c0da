/*
 * Defines the SignalR hub for BaseCategory, passing the user connection manager to
 * UserManagerBaseHub.
 */
using Microsoft.AspNetCore.SignalR;
using GALREVAN.BaseService.Entities;
using GALREVAN.Framework.SignalRUtils;

namespace GALREVAN.BaseService.NewApis.SignalRHubs
{
    public class BaseCategoryHub : UserManagerBaseHub
    {
        /// <summary>
        /// Both the hub route and the broadcaster take this name.
        /// </summary>
        public const string HubName = "baseCategory";
        public BaseCategoryHub(IUserConnectionManager userConnectionManager) : base(userConnectionManager)
        {
        }
    }
}
