/*
 * Groups ACL entries under one Guid-keyed identity; the entry list starts empty rather than null.
 */
using System;
using System.Collections.Generic;

namespace lorveZa.Model.Acl
{
    public class AclIdentity
    {
        public AclIdentity()
        {
            AclEntries = new List<AclEntryBase>();
            Id = Guid.NewGuid();
        }

        public Guid Id { get; set; }

        public virtual List<AclEntryBase> AclEntries { get; set; }
    }
}
