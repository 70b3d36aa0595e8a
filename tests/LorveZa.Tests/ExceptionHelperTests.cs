/*
 * Checks that LorveZaExceptionHelper maps an error code to its exception type with the given
 * message and maps the type back. It gives null for an unknown code and -1 for an unmapped type.
 */
using lorveZa.Exceptions;
using Xunit;

namespace LorveZa.Tests
{
    public class ExceptionHelperTests
    {
        /// <summary>
        /// Derives from a mapped type but is not mapped itself; GetErrorCode is expected to return
        /// -1 for it, not the base type's code.
        /// </summary>
        private class DerivedLimitException : DownloadLimitExceededException
        {
        }

        [Fact]
        public void MapsErrorCodeToExceptionAndBack()
        {
            LorveZaException exception = LorveZaExceptionHelper.GetException(ErrorCodes.DownloadLimitExceeded, "limit reached");

            Assert.IsType<DownloadLimitExceededException>(exception);
            Assert.Equal("limit reached", exception.Message);
            Assert.Equal(ErrorCodes.DownloadLimitExceeded, LorveZaExceptionHelper.GetErrorCode(typeof(DownloadLimitExceededException)));
        }

        [Fact]
        public void UnknownCodesAndUnmappedTypesGiveNoMapping()
        {
            Assert.Null(LorveZaExceptionHelper.GetException(9999, "unknown"));
            Assert.Equal(-1, LorveZaExceptionHelper.GetErrorCode(typeof(DerivedLimitException)));
        }
    }
}
