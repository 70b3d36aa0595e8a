/*
 * Builds a two-level folder tree and checks that Utils.FindRepositoryItemInRootItems finds a
 * nested entry and a folder by Id, and returns null for an unknown Id.
 */
using System;
using System.Collections.Generic;
using lorveZa.Api;
using lorveZa.Model.Repository;
using Xunit;

namespace LorveZa.Tests
{
    public class RepositoryTests
    {
        [Fact]
        public void FindsItemAnywhereInFolderTree()
        {
            RepositoryFolderItem root = RepositoryFolderItem.Create("Vendor", null);
            RepositoryFolderItem folder = RepositoryFolderItem.Create("Sensors", root.Id);
            var entry = new RepositoryEntryItem { Id = Guid.NewGuid(), ParentId = folder.Id };
            // The tree is linked through Children, and the search is expected to reach the entry
            // two levels below the single root.
            root.Children.Add(folder);
            folder.Children.Add(entry);
            var rootItems = new List<RepositoryBaseItem> { root };

            Assert.Same(entry, Utils.FindRepositoryItemInRootItems(entry.Id, rootItems));
            Assert.Same(folder, Utils.FindRepositoryItemInRootItems(folder.Id, rootItems));
            Assert.Null(Utils.FindRepositoryItemInRootItems(Guid.NewGuid(), rootItems));
        }
    }
}
