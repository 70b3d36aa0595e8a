/*
 * Stores one user's settings for a named external application as a single string, along with the
 * time of its last update.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace lorveZa.Model.Acl
{
    public class ThirdPartySetting
    {
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public Guid Id { get; set; }

        public string UserId { get; set; }

        /// <summary>
        /// The schema and validation both cap the name at 250 characters.
        /// </summary>
        [MaxLength(250)]
        public string ApplicationName { get; set; }

        public string Settings { get; set; }

        public DateTime UpdateTime { get; set; }

        public ApplicationUser User { get; set; }
    }
}
