// Stand-in for ASP.NET Identity's authentication type names, written from the repo's callers (021 ApplicationUser).
namespace Microsoft.AspNet.Identity
{
    /// <summary>
    /// Names of the authentication types an identity can be issued for.
    /// </summary>
    public static class DefaultAuthenticationTypes
    {
        public const string ApplicationCookie = "ApplicationCookie";
    }
}
