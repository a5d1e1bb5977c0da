/*
 * Describes an entity with an optional order number, which the category list sorts by default.
 */
namespace GALREVAN.Framework.Entities
{
    public interface IOrderEntity
    {
        int? Order { get; set; }
    }
}
