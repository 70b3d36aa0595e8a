/*
 * Describes access-control entries that pair an access holder with a right. AclEntry stores both
 * values itself, while AclInheritedEntry points at an AclEntry and reads both through it, so later
 * changes to that entry show up in the inherited one.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace lorveZa.Model.Acl
{
    public class AclEntry : AclEntryBase, IAclEntry
    {
        #region Properties

        public virtual AccessHolder AccessHolder
        {
            get { return accessHolder; }
            set { accessHolder = value; }
        }

        public UserRight UserRight
        {
            get { return userRight; }
            set { userRight = value; }
        }
        #endregion
        #region fields
        private AccessHolder accessHolder;
        private UserRight userRight;
        #endregion
    }

    public class AclInheritedEntry : AclEntryBase, IAclEntry
    {
        #region Properties
        public virtual AclEntry Entry
        {
            get { return entry; }
            set { entry = value; }
        }

        /// <summary>
        /// Read-only and skipped by mapping that honours NotMapped; returns null when Entry is
        /// unset.
        /// </summary>
        [NotMapped]
        public AccessHolder AccessHolder
        {
            get
            {
                return Entry != null ? Entry.AccessHolder : null;
            }
        }

        [NotMapped]
        public UserRight UserRight
        {
            get
            {
                // With no Entry set, this reports UserRight.None instead of throwing.
                return Entry != null ? Entry.UserRight : UserRight.None;
            }
        }
        #endregion

        #region fields
        private AclEntry entry;
        #endregion
    }
}
