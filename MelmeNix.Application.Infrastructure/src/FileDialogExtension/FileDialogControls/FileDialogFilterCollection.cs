/*
 * Holds a dialog's file type filters and builds them from a pipe-separated string of description
 * and pattern pairs. SetFilters clears the collection and then parses, while AddFilters only
 * appends. GetAllFilterSpecs returns one spec per filter, in collection order.
 */
namespace MelmeNix.Application.Infrastructure.FileDialogExtension.FileDialogControls
{
    using System;    
    using System.Collections.ObjectModel;

    using MelmeNix.Application.Infrastructure.FileDialogExtension.Win32;

    public class FileDialogFilterCollection : Collection<FileDialogFilter>
    {
        public FilterSpec[] GetAllFilterSpecs()
        {
            FilterSpec[] fileDialogFilters = new FilterSpec[Count];
            for (int index = 0; index < Count; index++)
            {
                fileDialogFilters[index] = this[index].GetFilterSpec();
            }
            return fileDialogFilters;
        }

        public void SetFilters(string filters)
        {
            Clear();
            ParseFilters(filters);
        }

        public void AddFilters(string filters)
        {
            ParseFilters(filters);
        }

        private void ParseFilters(string filters)
        {
            if (string.IsNullOrWhiteSpace(filters))
            {
                return;
            }

            var splittedString =filters.Split('|');
            // A string without any separator yields no pair, so nothing is added.
            if (splittedString.Length <= 1)
            {
                return;
            }

            // Entries are read two at a time: "Text|*.txt|All|*.*" adds two filters, while the odd
            // trailing entry in "Text|*.txt|Extra" is ignored.
            for (var i = 0; i + 1 < splittedString.Length; i+=2)
            {
                Add(new FileDialogFilter(splittedString[i], splittedString[i+1]));
            }
        }
    }
}
