/*
 * Describes the stored category: identity and scope fields, display text, a parent link for the
 * tree, and JSON-stored metadata, labels and access list. SaveAsync derives the Complete* fields
 * by joining the parent's values with this category's id, code and name.
 */
using System.ComponentModel.DataAnnotations.Schema;
using GALREVAN.Framework.Common.ACL;
using GALREVAN.Framework.Entities;

namespace GALREVAN.BaseService.Entities
{
    public class BaseCategory : IMetadataContentObjs, ILabelObjectsEntity, IIsActiveEntity, IOrderEntity
    {
        public Guid Id { get; set; }
        public Guid ApplicationId { get; set; }
        public Guid? ParentId { get; set; }
        public string Type { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Alias { get; set; }
        public string Code { get; set; }
        public string Detail { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Holds a StatusEnums value cast to byte.
        /// </summary>
        public byte Status { get; set; }
        public string ImageUrl { get; set; }
        /// <summary>
        /// Nullable; an unset Order sorts before any number.
        /// </summary>
        public int? Order { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// Levels are joined with "/", as in "P/C" for category C under root P.
        /// </summary>
        public string CompletePath { get; set; }
        public string CompleteCode { get; set; }
        public string CompleteName { get; set; }
        public List<MetadataValue> MetadataContentObjs { get; set; }
        public List<LabelsObj> LabelsObjs { get; set; }
        public ACLObject ACLObject { get; set; }
        public Guid CreatedByUserId { get; set; }
        public DateTime CreatedOnDate { get; set; }
        public Guid LastModifiedByUserId { get; set; }
        public DateTime LastModifiedOnDate { get; set; }

        /// <summary>
        /// Filled only by the tree listing.
        /// </summary>
        [NotMapped]
        public List<BaseCategory> Children { get; set; }
    }
}
