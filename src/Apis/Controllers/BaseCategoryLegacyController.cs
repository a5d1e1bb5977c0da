/*
 * Exposes a versioned HTTP API for categories, scoped by application and by a category type taken
 * from the route. Every action runs its work inside ExecuteFunction from ApiControllerBase, which
 * hands the lambda the requesting user and an optional application id; the lambda falls back to
 * the user's ApplicationId when that id is null. Reads go straight to IBaseCategoryService. Writes
 * call the service first, then record an audit event and broadcast the saved entity to clients.
 * The log and broadcast therefore always use the entity the service returned, not the request
 * body, and the result is mapped to BaseCategoryViewModel before it is returned.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using GALREVAN.BaseCategoryService.Business;
using GALREVAN.BaseCategoryService.Business.Models;
using GALREVAN.BaseService.Apis.Models;
using GALREVAN.BaseService.Business.Enums;
using GALREVAN.BaseService.Entities;
using GALREVAN.Framework.ApiUtils;
using GALREVAN.Framework.ApiUtils.Controllers;
using GALREVAN.Framework.Common;
using GALREVAN.Framework.Common.ACL;
using GALREVAN.Framework.Common.Exceptions;
using GALREVAN.Framework.Common.Responses;
using GALREVAN.Framework.Logging;
using GALREVAN.Framework.Logging.Business.Enums;
using GALREVAN.Framework.SignalRUtils;
using GALREVAN.Framework.SignalRUtils.Enums;
using ACLObject = GALREVAN.Framework.Common.ACL.ACLObject;
using BaseCategory = GALREVAN.BaseService.Entities.BaseCategory;

namespace GALREVAN.BaseService.Apis.Controllers
{
    /// <summary>
    /// The route template gives paths such as v1/category/{type}/{id}, and [Obsolete] makes the
    /// compiler warn wherever this class is referenced from code.
    /// </summary>
    [ApiVersion("1.0")]
    [Route("v{api-version:apiVersion}/category")]
    [ApiController]
    [Obsolete]
    public class BaseCategoryLegacyController : ApiControllerBase
    {
        /// <summary>
        /// Does every read and write; each call receives the resolved application id and the
        /// category type, so data is partitioned by both.
        /// </summary>
        private readonly IBaseCategoryService _categoryService;
        /// <summary>
        /// Receives one TrackEvent audit entry after each successful write action.
        /// </summary>
        private readonly ILoggingService _loggingService;
        /// <summary>
        /// Pushes saved or deleted categories to connected clients of the same application once the
        /// service call has finished.
        /// </summary>
        private readonly IBoastcaster<BaseCategory> _baseCategoryBoastcaster;
        private readonly IHostEnvironment _hostEnvironment;

        public BaseCategoryLegacyController(IBaseCategoryService categoryService, ILoggingService loggingService,
                    IBoastcaster<BaseCategory> baseCategoryBoastcaster,
                    IHostEnvironment hostEnvironment, ILogger<BaseCategoryLegacyController> logger) : base(logger)
        {
            // All collaborators come from dependency injection, and the logger is passed on to
            // ApiControllerBase.
            _categoryService = categoryService;
            _loggingService = loggingService;
            _hostEnvironment = hostEnvironment;
            _baseCategoryBoastcaster = baseCategoryBoastcaster;
        }

        /// <summary>
        /// The filter query value is JSON that seeds the query model; the named query parameters
        /// are then written over it, so they win over same-named fields inside the JSON.
        /// </summary>
        [HttpGet]
        [ProducesResponseType(typeof(ResponsePagination<BaseCategory>), StatusCodes.Status200OK)]
        public async Task<IActionResult> GetAll([FromQuery] string type, [FromQuery] Guid? parentId,
            [FromQuery] Guid? parentAppId,
            [FromQuery] bool recursive, [FromQuery] StatusEnums? statusObj,
            [FromQuery] int page = 1, [FromQuery] int size = 20,
            [FromQuery] string sort = "", [FromQuery] string filter = "{ }")
        {
            return await ExecuteFunction(async (RequestUser user, Guid? appId) =>
            {
                // The application id is chosen in this order: parentAppId, then the id supplied to
                // the lambda, then the user's own ApplicationId. For example, a request with
                // parentAppId=B from a user of application A lists B's categories.
                var appIdForFilter = appId ?? user.ApplicationId;
                if (parentAppId.HasValue)
                {
                    appIdForFilter = parentAppId.Value;
                }

                // The default "{ }" deserializes to a model holding its default values, so a
                // request without filter still gets a usable query object.
                var queryParams = JsonConvert.DeserializeObject<BaseCategoryQueryModel>(filter);
                queryParams.Type = type;
                queryParams.Recursive = recursive;
                queryParams.ParentId = parentId;
                // Sort is assigned even when it is the default empty string, so a sort given
                // inside the filter JSON is always replaced here.
                queryParams.Sort = sort;
                queryParams.PageSize = size;
                queryParams.CurrentPage = page;
                queryParams.ApplicationId = appIdForFilter;
                // The status is only overwritten when the query string has one, so a status sent
                // inside the filter JSON is kept otherwise.
                if (statusObj.HasValue)
                {
                    queryParams.StatusObj = statusObj;
                }

                // The application id and type are passed both as arguments and inside queryParams,
                // and the service receives the same values either way.
                return await _categoryService.GetAllAsync(appIdForFilter, type, queryParams);
            });
        }


        /// <summary>
        /// Works like GetAll, but the type comes from the path, the two ACL object values are
        /// forwarded, and an empty sort leaves the sort from the filter JSON in place.
        /// </summary>
        [HttpGet("{type}")]
        [ProducesResponseType(typeof(ResponsePagination<BaseCategory>), StatusCodes.Status200OK)]
        public async Task<IActionResult> GetAllByType(string type, [FromQuery] Guid? parentId,
            [FromQuery] Guid? parentAppId,
            [FromQuery] bool recursive, [FromQuery] StatusEnums? statusObj, [FromQuery] string? aclObjectId, [FromQuery] string? aclObjectCode,
            [FromQuery] int page = 1, [FromQuery] int size = 20,
            [FromQuery] string sort = "", [FromQuery] string filter = "{ }")
        {
            return await ExecuteFunction(async (RequestUser user, Guid? appId) =>
            {
                var appIdForFilter = appId ?? user.ApplicationId;
                if (parentAppId.HasValue)
                {
                    appIdForFilter = parentAppId.Value;
                }

                var queryParams = JsonConvert.DeserializeObject<BaseCategoryQueryModel>(filter);
                queryParams.Type = type;
                queryParams.Recursive = recursive;
                queryParams.ParentId = parentId;
                queryParams.ACLObjectId = aclObjectId;
                queryParams.ACLObjectCode = aclObjectCode;
                // Unlike GetAll, an empty sort does not replace a sort set in the filter JSON.
                if (!string.IsNullOrEmpty(sort))
                {
                    queryParams.Sort = sort;
                }
                queryParams.PageSize = size;
                queryParams.CurrentPage = page;
                queryParams.ApplicationId = appIdForFilter;
                if (statusObj.HasValue)
                {
                    queryParams.StatusObj = statusObj;
                }

                return await _categoryService.GetAllAsync(appIdForFilter, type, queryParams);
            });
        }

        /// <summary>
        /// Returns the type's categories as a tree with no paging or filter, and parentAppId is not
        /// honoured here.
        /// </summary>
        [HttpGet("{type}/tree")]
        [ProducesResponseType(typeof(ResponsePagination<BaseCategory>), StatusCodes.Status200OK)]
        public async Task<IActionResult> GetAllAsTree(string type)
        {
            return await ExecuteFunction(async (RequestUser user, Guid? appId) =>
            {
                var applicationId = appId ?? user.ApplicationId;
                return await _categoryService.GetAllAsTreeAsync(applicationId, type);
            });
        }


        [HttpGet("{type}/{id}")]
        [ProducesResponseType(typeof(ResponseObject<BaseCategoryViewModel>), StatusCodes.Status200OK)]
        public async Task<IActionResult> GetByIdAsync(string type, Guid id)
        {
            return await ExecuteFunction(async (u, appId) =>
            {
                var applicationId = appId ?? u.ApplicationId;
                // The id is looked up together with the application and type, so a category of
                // another type is not found by this route.
                var category = await _categoryService.FindAsync(applicationId, type, id);
                return AutoMapperUtils.AutoMap<BaseCategory, BaseCategoryViewModel>(category);
            });
        }


        /// <summary>
        /// Maps the request onto a new entity, stores it, then audits and broadcasts the stored
        /// result.
        /// </summary>
        [HttpPost("{type}")]
        [ProducesResponseType(typeof(ResponseObject<BaseCategoryViewModel>), StatusCodes.Status200OK)]
        public async Task<IActionResult> Create(string type, [FromBody] CategoryRequestModel model)
        {
                return await ExecuteFunction(async (actor, applicationId) =>
                    {
                        var appId = applicationId ?? actor.ApplicationId;

                        var mapper = AutoMapperUtils.GetIgnoreNullMapper<CategoryRequestModel, BaseCategory>();
                        var request = mapper.Map<BaseCategory>(model);
                        // ApplicationId and Status are set after mapping, so they override
                        // anything the mapping produced. Status holds the byte value of the
                        // StatusObj enum.
                        request.ApplicationId = appId;
                        request.Status = (byte)model.StatusObj;
                        // The actor's UserId goes to the service for attribution, and res carries
                        // the values as stored, including its Id, for the log and the broadcast.
                        var res = await _categoryService.AddAsync(appId, type, request, actor.UserId);
                        // Logged under ActionEvent.EVENT_UPDATE with a message such as
                        // CreateCategory[type:color][Red] for type color and name Red.
                        _loggingService.TrackEvent(appId, actor, "BaseService", ActionEvent.EVENT_UPDATE,
                            "BaseCategory", res.Id.ToString(), $"CreateCategory[type:{res.Type}][{res.Name}]");

                        // Clients of the application receive EVENT_ADD_NEW with the saved entity.
                        await _baseCategoryBoastcaster.BoardcastToEveryone(appId, SignalActionEnum.EVENT_ADD_NEW,
                            res);
                        return AutoMapperUtils.AutoMap<BaseCategory, BaseCategoryViewModel>(res);
                    }
                );
        }


        [HttpPut("{type}/{id}")]
        [ProducesResponseType(typeof(ResponseObject<BaseCategoryViewModel>), StatusCodes.Status200OK)]
        public async Task<IActionResult> Update(string type, Guid id, [FromBody] CategoryRequestModel model)
        {
                return await ExecuteFunction(async (actor, appId) =>
                    {
                        var applicationId = appId ?? actor.ApplicationId;

                        // The existing entity is loaded first so the mapping below writes onto its
                        // stored values.
                        var category = await _categoryService.FindAsync(applicationId, type, id);
                        if (category == null)
                        {
                            // A missing category stops the action before any mapping, logging or
                            // broadcast takes place.
                            throw new ArgumentException("CategoryNotFound");
                        }
                        var mapper = AutoMapperUtils.GetMapper<CategoryRequestModel, BaseCategory>();
                        // Any alias the client sent is replaced by the code before mapping.
                        model.Alias = model.Code;
                        // Map with a destination writes into the loaded entity, and Id is then
                        // forced to the route id so the body cannot retarget the update.
                        var update = mapper.Map(model, category);
                        update.Id = id;
                        update.Status = (byte)model.StatusObj;
                        // The three Complete fields are blanked instead of keeping the loaded
                        // values, so UpdateAsync receives them empty.
                        update.CompleteName =
                            update.CompleteCode = update.CompletePath = string.Empty;
                        var result = await _categoryService.UpdateAsync(applicationId, type, id, update, actor.UserId);

                        _loggingService.TrackEvent(applicationId, actor, "BaseService", ActionEvent.EVENT_UPDATE,
                            "BaseCategory", result.Id.ToString(), $"UpdateCategory[type:{result.Type}][{result.Name}]");

                        await _baseCategoryBoastcaster.BoardcastToEveryone(applicationId, SignalActionEnum.EVENT_UPDATE,
                            result);
                        return AutoMapperUtils.AutoMap<BaseCategory, BaseCategoryViewModel>(result);
                    }
                );
        }

        /// <summary>
        /// The literal reorder segment takes precedence over the {id} parameter of the other PUT
        /// route in ASP.NET Core routing, so PUT category/x/reorder reaches this action.
        /// </summary>
        [HttpPut("{type}/reorder")]
        [ProducesResponseType(typeof(ResponseObject<BaseCategoryViewModel>), StatusCodes.Status200OK)]
        public async Task<IActionResult> UpdateOrders(string type, [FromBody] List<CategoryOrderModel> models)
        {
                return await ExecuteFunction(async (actor, applicationId) =>
                    {
                        var appId = applicationId ?? actor.ApplicationId;

                        // All requested ids are fetched in one call, limited to this application
                        // and type.
                        var categories = await _categoryService
                            .ListByIdsAsync(appId, type, models.Select(x => x.Id));

                        // The action fails only when none of the ids are found. Ids that are not
                        // found are silently skipped by the loop below, so with ids A and B where
                        // only B is missing, A is reordered and B is ignored.
                        if (categories == null || categories.Count() == 0)
                        {
                            throw new ArgumentException("CategoryNotFound");
                        }

                        foreach (var model in models)
                        {
                            // This is a linear search for each model, so the cost grows with
                            // models times categories.
                            var exist = categories.FirstOrDefault(x => x.Id == model.Id);
                            if (exist != null)
                            {
                                exist.Order = model.Order;
                            }
                        }

                        // The whole batch goes to the collection overload of UpdateAsync in one
                        // call.
                        var res = await _categoryService.UpdateAsync(appId, type, categories, actor.UserId);

                        // Writes a single audit entry whose object id is a comma-joined list of
                        // every updated id.
                        _loggingService.TrackEvent(appId, actor, "BaseService", ActionEvent.EVENT_UPDATE,
                            "BaseCategory", string.Join(",", (res.Select(x => x.Id.ToString()))), $"UpdateCategoryReorder[{string.Join(",", (res.Select(x => x.Name)))}]");

                        // The whole collection is broadcast in one call, whereas DeleteMany
                        // broadcasts item by item.
                        await _baseCategoryBoastcaster.BoardcastToEveryone(appId, SignalActionEnum.EVENT_UPDATE,
                            res);
                        return AutoMapperUtils.AutoMap<BaseCategory, BaseCategoryViewModel>(res.ToList());
                    }
                );
        }

        /// <summary>
        /// Applies a partial update through PatchUpdateAsync after checking that the category
        /// exists in this application and type.
        /// </summary>
        [HttpPatch("{type}/{id}")]
        [ProducesResponseType(typeof(ResponseObject<BaseCategoryViewModel>), StatusCodes.Status200OK)]
        public async Task<IActionResult> SaveBaseCategoryByIdPatch(Guid id, string type, [FromBody] CategoryPatchRequestModel request)
        {
                return await ExecuteFunction(async (actor, applicationId) =>
                    {
                        var appId = applicationId ?? actor.ApplicationId;
                        var exist = await _categoryService.FindAsync(appId, type, id);
                        if (exist == null)
                        {
                            // The not-found case throws a plain Exception, where Update throws an
                            // ArgumentException.
                            throw new Exception("CategoryNotFound");
                        }
                        var patchRequest = AutoMapperUtils.AutoMap<CategoryPatchRequestModel, BaseCategoryPatchUpdateRequest>(request);
                        // The route id is set after mapping so the body cannot redirect the patch
                        // to another category.
                        patchRequest.Id = id;
                        
                        var res = await _categoryService.PatchUpdateAsync(appId, type, patchRequest, actor.UserId);

                        _loggingService.TrackEvent(appId, actor, "BaseService", ActionEvent.EVENT_UPDATE,
                            "BaseCategory", res.Id.ToString(), $"UpdateCategory[type:{res.Type}][{res.Name}]");

                        await _baseCategoryBoastcaster.BoardcastToEveryone(appId, SignalActionEnum.EVENT_UPDATE, res);

                        return AutoMapperUtils.AutoMap<BaseCategory, BaseCategoryViewModel>(res);
                    }
                );
        }


        /// <summary>
        /// Replaces only the ACL object of a category, using a patch request that carries just the
        /// Id and the ACLObject.
        /// </summary>
        [HttpPut("{type}/{id}/ACL")]
        [ProducesResponseType(typeof(ResponseObject<ACLObject>), StatusCodes.Status200OK)]
        public async Task<IActionResult> SaveBaseCategoryByIdPatchACL(Guid id, string type, [FromBody] ACLObject request)
        {
            return await ExecuteFunction(async (actor, applicationId) =>
            {
                var appId = applicationId ?? actor.ApplicationId;
                var exist = await _categoryService.FindAsync(appId, type, id);
                if (exist == null)
                {
                    throw new Exception("CategoryNotFound");
                }
                // The id comes from the loaded entity, so it equals the route id only after the
                // existence check has passed.
                var patchRequest = new BaseCategoryPatchUpdateRequest
                {
                    Id = exist.Id,
                    ACLObject = request
                };

                var res = await _categoryService.PatchUpdateAsync(appId, type, patchRequest, actor.UserId);

                _loggingService.TrackEvent(appId, actor, "BaseService", ActionEvent.EVENT_UPDATE,
                    "BaseCategory", res.Id.ToString(), $"UpdateCategoryACL[type:{res.Type}][{res.Name}]");

                await _baseCategoryBoastcaster.BoardcastToEveryone(appId, SignalActionEnum.EVENT_UPDATE, res);

                // Only the stored ACL object is returned, not the category view model.
                return res.ACLObject;
            });
        }

        [HttpDelete("{type}/{id}")]
        [ProducesResponseType(typeof(ResponseDelete), StatusCodes.Status200OK)]
        public async Task<IActionResult> Delete(string type, Guid id)
        {
                return await ExecuteFunction(async (actor, applicationId) =>
                    {
                        var appId = applicationId ?? actor.ApplicationId;
                        // No existence check is made here, and whatever the service returns for
                        // the id feeds the log and the broadcast.
                        var res = await _categoryService.DeleteAsync(appId, type, id, actor.UserId);
                        _loggingService.TrackEvent(appId, actor, "BaseService", ActionEvent.EVENT_DELETE,
                            "BaseCategory", res.Id.ToString(), $"DeleteCategory[type:{res.Type}][{res.Name}]");

                        // EVENT_HARD_DELETE tells clients the category was removed rather than
                        // changed.
                        await _baseCategoryBoastcaster.BoardcastToEveryone(appId,
                            SignalActionEnum.EVENT_HARD_DELETE,
                            res);

                        return ResponseUtils.CreateReponseDeleteModel(res);
                    }
                );
        }

        /// <summary>
        /// POST is used with the ids in the body, which lets a list of ids travel in the request
        /// body.
        /// </summary>
        [HttpPost("{type}/delete/many")]
        [ProducesResponseType(typeof(ResponseDeleteMulti), StatusCodes.Status200OK)]
        public async Task<IActionResult> DeleteMany(string type, [FromBody] Guid[] deleteIds)
        {
            return await ExecuteFunction(async (actor, applicationId) =>
                {
                    var appId = applicationId ?? actor.ApplicationId;
                    var res = await _categoryService.DeleteManyAsync(appId, type, deleteIds, actor.UserId);

                    // One audit entry covers the whole batch, with ids and names each joined by
                    // commas.
                    _loggingService.TrackEvent(appId, actor, "BaseService", ActionEvent.EVENT_DELETE,
                        "BaseCategory", string.Join(",", (res.Select(x => x.Id.ToString()))), $"DeleteCategory[{string.Join(",", (res.Select(x => x.Name)))}]");

                    // Each deleted category is broadcast separately and awaited in turn, so
                    // clients get one event per item.
                    foreach(var rs in res)
                    {
                        await _baseCategoryBoastcaster.BoardcastToEveryone(appId,
                    SignalActionEnum.EVENT_HARD_DELETE,
                    rs);
                    }

                    return ResponseUtils.CreateReponseDeleteModel(res);
                }
            );
        }

        [HttpGet("{type}/{alias}/is-available")]
        [ProducesResponseType(typeof(ResponseObject<bool>), StatusCodes.Status200OK)]
        public async Task<IActionResult> CheckAliasIsAvailable(string type, string alias)
        {
            // Passes null as the third argument and the alias as the code to check, and returns
            // only the service's boolean answer.
            return await ExecuteFunction(async (user, applicationId) =>
                await _categoryService.IsCodeAvailable(applicationId ?? user.ApplicationId, type, null, alias)
            );
        }
    }
}
