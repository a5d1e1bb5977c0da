/*
 * PatchUpdateAsync copies this request onto the stored category with a mapper that skips null
 * members. The nullable value types let a caller leave numbers and flags unset.
 */
using GALREVAN.BaseService.Business.Enums;
using GALREVAN.Framework.Common.ACL;
using GALREVAN.Framework.Entities;

namespace GALREVAN.BaseCategoryService.Business.Models
{
    /// <summary>
    /// The category Id and the fields to change; a null field is left as it is.
    /// </summary>
    public class BaseCategoryPatchUpdateRequest
    {
        public Guid Id { get; set; }
        public Guid? ParentId { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Alias { get; set; }
        public string Code { get; set; }
        public string Detail { get; set; }
        public string Description { get; set; }
        public int? Order { get; set; }
        public bool? IsActive { get; set; }
        /// <summary>
        /// Arrives as an enum and is copied by hand into the entity's byte Status.
        /// </summary>
        public StatusEnums? StatusObj { get; set; }
        public string ImageUrl { get; set; }
        /// <summary>
        /// Because null collections are allowed, a null list keeps the stored one while an empty
        /// list replaces it.
        /// </summary>
        public List<MetadataValue> MetadataContentObjs { get; set; }
        public List<LabelsObj> LabelsObjs { get; set; }
        public ACLObject ACLObject { get; set; }
    }
}
