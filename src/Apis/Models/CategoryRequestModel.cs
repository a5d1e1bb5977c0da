/*
 * Carries a full set of category fields. Name and Type are Required, and the MaxLength limits
 * bound the strings when data-annotation validation runs. Id and ParentId are optional.
 */
using GALREVAN.BaseService.Business.Enums;
using GALREVAN.Framework.Common.ACL;
using GALREVAN.Framework.Entities;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace GALREVAN.BaseService.Apis.Models
{
    public class CategoryRequestModel : IMetadataContentObjs, ILabelObjectsEntity, IIsActiveEntity, IOrderEntity
    {
        public virtual Guid? Id { get; set; }
        public virtual Guid? ParentId { get; set; }
        /// <summary>
        /// Required rejects null, empty and whitespace-only strings by default, so a Name of "  "
        /// fails validation.
        /// </summary>
        [Required]
        [MaxLength(255)]
        public virtual string Name { get; set; }
        [MaxLength(400)]
        public virtual string DisplayName { get; set; }
        [Required]
        [MaxLength(30)]
        public virtual string Type { get; set; }

        [MaxLength(255)]
        public virtual string Alias { get; set; }

        [MaxLength(255)]
        public virtual string Code { get; set; }
        public virtual string Detail { get; set; }
        public virtual string Description { get; set; }
        /// <summary>
        /// This is a non-nullable enum, so an omitted status binds to the enum's zero value.
        /// </summary>
        public virtual StatusEnums StatusObj { get; set; }
        [MaxLength(256)]
        public virtual string ImageUrl { get; set; }
        public virtual List<MetadataValue> MetadataContentObjs { get; set; }
        public List<LabelsObj> LabelsObjs { get; set; }
        public int? Order { get; set; }
        /// <summary>
        /// When IsActive is omitted, it binds to false instead of null.
        /// </summary>
        public bool IsActive { get; set; }
        public ACLObject ACLObject { get; set; }
    }
}
