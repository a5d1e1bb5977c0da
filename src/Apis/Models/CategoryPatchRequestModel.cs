/*
 * Carries the category fields of a partial update. All value-type properties are nullable, so
 * Order, IsActive and StatusObj can be left null, unlike CategoryRequestModel, which has
 * non-nullable IsActive and StatusObj. No property is Required, and the MaxLength limits apply
 * only to strings that are supplied.
 */
using GALREVAN.BaseService.Business.Enums;
using GALREVAN.Framework.Common.ACL;
using GALREVAN.Framework.Entities;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace GALREVAN.BaseService.Apis.Models
{
    public class CategoryPatchRequestModel : IOrderEntity, IMetadataContentObjs, ILabelObjectsEntity
    {
        public virtual Guid? ParentId { get; set; }

        [MaxLength(255)]
        public virtual string Name { get; set; }
        [MaxLength(400)]
        public virtual string DisplayName { get; set; }
        [MaxLength(30)]
        public virtual string Type { get; set; }

        /// <summary>
        /// Obsolete points callers to Code, and any compiled use of Alias produces a compiler
        /// warning.
        /// </summary>
        [Obsolete("Use Code instead.")]
        [MaxLength(255)]
        public virtual string Alias { get; set; }

        [MaxLength(255)]
        public virtual string Code { get; set; }
        public virtual string Detail { get; set; }
        public virtual string Description { get; set; }
        public virtual int? Order { get; set; }
        public virtual bool? IsActive { get; set; }
        /// <summary>
        /// Null here means no status was given, which differs from the enum's zero value.
        /// </summary>
        public virtual StatusEnums? StatusObj { get; set; }
        [MaxLength(256)]
        public virtual string ImageUrl { get; set; }
        public virtual List<MetadataValue> MetadataContentObjs { get; set; }
        public virtual List<LabelsObj> LabelsObjs { get; set; }
        public ACLObject ACLObject { get; set; }
    }
}
