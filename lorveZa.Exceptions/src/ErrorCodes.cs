/*
 * Holds the numeric error codes given to exceptions through ErrorCodeAttribute.
 */
namespace lorveZa.Exceptions
{
    public class ErrorCodes
    {
        public const int DownloadLimitExceeded = 2001;
    }
}
