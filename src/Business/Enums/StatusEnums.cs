/*
 * Gives the values of a category's Status byte; the byte base lets the service cast between them
 * directly.
 */
namespace GALREVAN.BaseService.Business.Enums
{
    public enum StatusEnums : byte
    {
        INACTIVE = 0,
        ACTIVE = 1
    }
}
