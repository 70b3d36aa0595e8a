/*
 * ASP.NET Identity user extended with profile, address, locale and license fields, which Entity
 * Framework stores next to the base Identity columns. It also has helpers that build a claims
 * identity for sign-in by delegating to the user manager.
 */
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.EntityFramework;

namespace lorveZa.Model.Acl
{
    public class ApplicationUser : IdentityUser
    {
        public UserTitle Title { get; set; }

        public string Name { get; set; }

        public string FirstName { get; set; }

        public string JobTitle { get; set; }

        public string Department { get; set; }

        public string Company { get; set; }

        public string ZipCode { get; set; }

        public string City { get; set; }

        public string Street { get; set; }

        public string HouseNumber { get; set; }

        public string Locale { get; set; }

        public string Country { get; set; }

        public LicenseLevel LicenseLevel { get; set; }

        public bool IsMMSuperuser { get; set; }

        /// <summary>
        /// Builds the claims identity for cookie sign-in by passing the application cookie
        /// authentication type to the user manager.
        /// </summary>
        public async Task<ClaimsIdentity> GenerateUserIdentityAsync(UserManager<ApplicationUser> manager)
        {
            ClaimsIdentity userIdentity = await manager.CreateIdentityAsync(this, DefaultAuthenticationTypes.ApplicationCookie);
            return userIdentity;
        }

        /// <summary>
        /// Works the same way as the cookie overload, but the caller chooses the authentication
        /// type stamped on the resulting identity.
        /// </summary>
        public async Task<ClaimsIdentity> GenerateUserIdentityAsync(UserManager<ApplicationUser> manager, string authenticationType)
        {
            ClaimsIdentity userIdentity = await manager.CreateIdentityAsync(this, authenticationType);
            return userIdentity;
        }
    }
}
