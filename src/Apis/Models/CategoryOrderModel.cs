/*
 * Carries a category's Id plus an optional Order, which starts at zero.
 */
using System;
using GALREVAN.Framework.Entities;

namespace GALREVAN.BaseService.Apis.Models
{
    public class CategoryOrderModel: IOrderEntity
    {
        public virtual Guid Id { get; set; }
        public virtual int? Order { get; set; } = 0;
    }
}
