/*
 * Abstract base that gives each ACL entry a Guid key on construction.
 */
using System;

namespace lorveZa.Model.Acl
{
    public abstract class AclEntryBase
    {
        protected AclEntryBase()
        {
            Id = Guid.NewGuid();
        }

        public Guid Id { get; set; }
    }
}
