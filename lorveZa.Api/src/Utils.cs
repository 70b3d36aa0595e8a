/*
 * Searches a tree of repository items depth-first for the given Id, checking each item before its
 * folder children, and returns the first match or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lorveZa.Model.Repository;

namespace lorveZa.Api
{
    public class Utils
    {
        public static RepositoryBaseItem FindRepositoryItemInRootItems(Guid id, List<RepositoryBaseItem> items)
        {
            foreach (RepositoryBaseItem temp in items)
            {
                if (temp.Id == id)
                    return temp;
                var tempItem = temp as RepositoryFolderItem;
                if (tempItem != null && tempItem.Children != null)
                {
                    RepositoryBaseItem result = FindRepositoryItemInRootItems(id, tempItem.Children.ToList());
                    // A null result means the subtree had no match, so scanning continues with
                    // later siblings.
                    if (result != null)
                        return result;
                }
            }
            return null;
        }
    }
}
