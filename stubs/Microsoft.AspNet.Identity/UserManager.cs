// Stand-in for ASP.NET Identity's user manager, written from the repo's callers (021 ApplicationUser).
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.AspNet.Identity.EntityFramework;

namespace Microsoft.AspNet.Identity
{
    /// <summary>
    /// Builds claims identities for users.
    /// </summary>
    public class UserManager<TUser> where TUser : IdentityUser
    {
        /// <summary>
        /// Returns an identity of the given authentication type that names the user by its key.
        /// </summary>
        public virtual Task<ClaimsIdentity> CreateIdentityAsync(TUser user, string authenticationType)
        {
            var identity = new ClaimsIdentity(authenticationType);
            identity.AddClaim(new Claim(ClaimTypes.NameIdentifier, user.Id));
            return Task.FromResult(identity);
        }
    }
}
