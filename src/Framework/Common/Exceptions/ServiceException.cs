/*
 * An exception whose message is a code such as CategoryNotFound; ApiControllerBase sends that
 * message back in a 400 response.
 */
namespace GALREVAN.Framework.Common.Exceptions
{
    public class ServiceException : Exception
    {
        public ServiceException(string message) : base(message)
        {
        }
    }
}
