/*
 * Describes an entity with an active flag that can be read and set.
 */
namespace GALREVAN.Framework.Entities
{
    public interface IIsActiveEntity
    {
        bool IsActive { get; set; }
    }
}
