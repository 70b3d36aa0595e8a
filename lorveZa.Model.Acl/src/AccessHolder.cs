/*
 * Entity Framework entity naming who holds an ACL entry: a user, an email domain or an invitation
 * email, each told apart by which field is set.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.AspNet.Identity.EntityFramework;

namespace lorveZa.Model.Acl
{
    public class AccessHolder
    {
        public AccessHolder()
        {
            Id = Guid.NewGuid();
        }

        /// <summary>
        /// Id is both primary key and foreign key, so a holder shares its key with exactly one
        /// AclEntry.
        /// </summary>
        [ForeignKey("AclEntry")]
        [Key]
        public Guid Id { get; set; }

        [Required]
        public virtual AclEntry AclEntry { get; set; }

        public string Domain { get; set; }

        public string InvitationEmail { get; set; }

        public virtual ApplicationUser User { get; set; }

        [NotMapped]
        public bool IsUserAccessHolder => User != null;

        [NotMapped]
        public bool IsDomainAccessHolder => Domain != null;

        [NotMapped]
        public bool IsInvitationAccessHolder => InvitationEmail != null;

        /// <summary>
        /// With no User set this returns false without reading the argument; otherwise it matches
        /// on the Identity user Id.
        /// </summary>
        public bool IsForUser(ApplicationUser user)
        {
            return IsUserAccessHolder && User.Id == user.Id;
        }
    }
}
