using GALREVAN.BaseService.Business.Enums;

namespace GALREVAN.BaseCategoryService.Business.Models
{
    public class BaseCategoryQueryModel
    {
        public Guid ApplicationId { get; set; }
        public string Type { get; set; }
        public Guid? ParentId { get; set; }
        public bool Recursive { get; set; }
        public StatusEnums? StatusObj { get; set; }
        public string ACLObjectId { get; set; }
        public string ACLObjectCode { get; set; }
        /// <summary>
        /// Comma-separated field names, each with a leading '-' for descending; empty sorts by Order.
        /// </summary>
        public string Sort { get; set; }
        public int CurrentPage { get; set; } = 1;
        public int PageSize { get; set; } = 20;
    }
}
