// Stand-in for ASP.NET Identity's user entity, written from the repo's callers (021 ApplicationUser, AccessHolder).
using System;

namespace Microsoft.AspNet.Identity.EntityFramework
{
    /// <summary>
    /// A user whose key is a string; a new user gets a fresh Guid text as its key.
    /// </summary>
    public class IdentityUser
    {
        public IdentityUser()
        {
            Id = Guid.NewGuid().ToString();
        }

        public virtual string Id { get; set; }
    }
}
