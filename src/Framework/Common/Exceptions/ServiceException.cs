namespace GALREVAN.Framework.Common.Exceptions
{
    /// <summary>
    /// An error the service reports to its caller; answered as 400 with its message.
    /// </summary>
    public class ServiceException : Exception
    {
        public ServiceException(string message) : base(message)
        {
        }
    }
}
