/*
 * Lists the category operations the API layer calls. Each takes the application id and type that
 * bound the categories it can see, and the writing operations take the acting user's id to stamp.
 */
using GALREVAN.BaseCategoryService.Business.Models;
using GALREVAN.BaseService.Entities;
using GALREVAN.Framework.Common.Responses;

namespace GALREVAN.BaseCategoryService.Business
{
    public interface IBaseCategoryService
    {
        Task<ResponsePagination<BaseCategory>> GetAllAsync(Guid applicationId, string type, BaseCategoryQueryModel query);
        Task<ResponsePagination<BaseCategory>> GetAllAsTreeAsync(Guid applicationId, string type);
        /// <summary>
        /// Null when the id is not in the scope.
        /// </summary>
        Task<BaseCategory> FindAsync(Guid applicationId, string type, Guid id);
        Task<List<BaseCategory>> ListByIdsAsync(Guid applicationId, string type, IEnumerable<Guid> ids);
        Task<BaseCategory> AddAsync(Guid applicationId, string type, BaseCategory category, Guid userId);
        Task<BaseCategory> UpdateAsync(Guid applicationId, string type, Guid id, BaseCategory category, Guid userId);
        /// <summary>
        /// Stamps the given categories and saves changes the context already tracks for them; it
        /// does not attach them.
        /// </summary>
        Task<List<BaseCategory>> UpdateAsync(Guid applicationId, string type, List<BaseCategory> categories, Guid userId);
        Task<BaseCategory> PatchUpdateAsync(Guid applicationId, string type, BaseCategoryPatchUpdateRequest request, Guid userId);
        Task<BaseCategory> DeleteAsync(Guid applicationId, string type, Guid id, Guid userId);
        Task<List<BaseCategory>> DeleteManyAsync(Guid applicationId, string type, Guid[] ids, Guid userId);
        /// <summary>
        /// True when no other category in the scope uses the code; exceptId names the category to
        /// leave out.
        /// </summary>
        Task<bool> IsCodeAvailable(Guid applicationId, string type, Guid? exceptId, string code);
    }
}
