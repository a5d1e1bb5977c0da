/*
 * Specialises BoastcasterBase for BaseCategory and BaseCategoryHub, passing it the hub's name, the
 * hub context and the shared user connection manager.
 */
using Microsoft.AspNetCore.SignalR;
using GALREVAN.BaseService.Entities;
using GALREVAN.Framework.SignalRUtils;

namespace GALREVAN.BaseService.NewApis.SignalRHubs
{
    public class BaseCategoryBoastcaster : BoastcasterBase<BaseCategory, BaseCategoryHub>, IBoastcaster<BaseCategory>
    {
        public BaseCategoryBoastcaster(IHubContext<BaseCategoryHub> baseCategoryHubContext, IUserConnectionManager userConnectionManager)
            : base(BaseCategoryHub.HubName, baseCategoryHubContext, userConnectionManager)
        {
        }
    }
}
