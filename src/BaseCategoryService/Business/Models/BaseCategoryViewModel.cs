using GALREVAN.BaseService.Entities;

namespace GALREVAN.BaseCategoryService.Business.Models
{
    /// <summary>
    /// What a caller sees of a category: every field of the stored entity.
    /// </summary>
    public class BaseCategoryViewModel : BaseCategory
    {
    }
}
