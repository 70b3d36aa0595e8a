/*
 * Folder node of the repository tree that holds child items of any repository kind and an optional
 * comment, plus a factory for new folders.
 */
using lorveZa.Model.Acl;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace lorveZa.Model.Repository
{
    public class RepositoryFolderItem : RepositoryBaseItem
    {
        public RepositoryFolderItem()
        {
            // An empty list lets callers and Create add children at once, with no null check.
            this.Children = new List<RepositoryBaseItem>();
        }

        private ICollection<RepositoryBaseItem> _children;

        /// <summary>
        /// Children are found by their own ParentId matching this folder's Id.
        /// </summary>
        [ForeignKey("ParentId")]
        public virtual ICollection<RepositoryBaseItem> Children { get => _children; set => _children = value; }

        private string _comment;
        public String Comment { get => _comment; set => _comment = value; }

        public static RepositoryFolderItem Create(string name, Guid? parentId)
        {
            RepositoryFolderItem item = new RepositoryFolderItem();
            // Create gives each folder a fresh id and its own new AclIdentity; a null parentId
            // leaves it without a parent.
            item.Id = Guid.NewGuid();
            item.ParentId = parentId;
            item.Name = name;
            item.AclIdentity = new AclIdentity();
            return item;
        }
    }
}
