/*
 * Records a request to move a user from one license level to another, with its status, the times
 * it was requested and finished, a note and the requesting user.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace lorveZa.Model.Acl
{
    public class EndUserLicenseOrder
    {
        /// <summary>
        /// The database generates this Guid key on insert.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public Guid Id { get; set; }

        public LicenseLevel CurrentLicenseLevel { get; set; }

        public LicenseLevel TargetLicenseLevel { get; set; }

        public StatusLevel StatusLevel { get; set; }

        public DateTime RequestedDate { get; set; }

        public DateTime FinishedDate { get; set; }

        public string Note { get; set; }

        public string UserId { get; set; }

        public ApplicationUser User { get; set; }
    }
}
