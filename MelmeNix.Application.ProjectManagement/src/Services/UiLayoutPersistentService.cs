using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using CommonServiceLocator;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.ProjectManagement.Services
{
    /// <summary>
    ///     Provide service to store and load ui layout in project document.
    /// </summary>
    [Export(typeof(IUiLayoutPersistentService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class UiLayoutPersistentService : IUiLayoutPersistentService
    {
        /// <summary>
        /// Every layout entry is stored under this prefix plus the entry name, so reading and
        /// removing must build keys the same way or they will not find what was saved.
        /// </summary>
        private const string FileDialogLocationKeyPrefix = "D983E900-4467-4ED3-AA5C-F7A188DEF074_";

        /// <summary>
        ///     Save the given ui layout into project as special attributes.
        /// </summary>
        /// <param name="layoutController">The controller of a ui layout.</param>
        /// <exception cref="System.ArgumentNullException">layoutController is null.</exception>
        public void SaveUiLayoutAsProjectAttributes(ILayoutController layoutController)
        {
            if (layoutController == null)
            {
                throw new ArgumentNullException("layoutController");
            }

            // Saving walks the layout pairs returned by GetLayout, while reading and removing walk
            // the controller's own entries by Name; both sides must use the same names for a round
            // trip to work.
            var layoutInfo = layoutController.GetLayout();
            var projectInfoAccessor = ServiceLocator.Current.GetInstance<IProjectAttributesAccessor>();
            foreach (var layout in layoutInfo)
            {
                var key = FileDialogLocationKeyPrefix + layout.Key;
                var value = layout.Value;
                projectInfoAccessor.SaveAsAttribute(key, value);
            }
        }

        /// <summary>
        ///     Read ui layout from project if the ui layout had been saved in the project before.
        /// </summary>
        /// <returns>A collection of names and values of ui layout which read from project document.</returns>
        /// <exception cref="System.ArgumentNullException">layoutController is null.</exception>
        public ReadOnlyDictionary<string, string> ReadUiLayoutFromProjectAttribute(ILayoutController layoutController)
        {
            if (layoutController == null)
            {
                throw new ArgumentNullException("layoutController");
            }

            // Only entries that were found are added, so an empty result means nothing was saved
            // under this prefix, not that the layout is empty.
            var projectInfoAccessor = ServiceLocator.Current.GetInstance<IProjectAttributesAccessor>();
            var layoutInfo = new Dictionary<string, string>();
            foreach (var layout in layoutController)
            {
                var key = FileDialogLocationKeyPrefix + layout.Name;
                string value;
                if (projectInfoAccessor.TryReadAttribute(key, out value))
                {
                    // Add throws on a duplicate key, so two controller entries with the same Name
                    // would make this method fail.
                    layoutInfo.Add(layout.Name, value);
                }
            }

            return new ReadOnlyDictionary<string, string>(layoutInfo);
        }

        /// <summary>
        ///     Remove the given ui layout from project attributes.
        /// </summary>
        /// <param name="layoutController">The controller of a ui layout.</param>
        /// <exception cref="System.ArgumentNullException">layoutController is null.</exception>
        public void RemoveUiLayoutFromProjectAttributes(ILayoutController layoutController)
        {
            if (layoutController == null)
            {
                throw new ArgumentNullException("layoutController");
            }

            var projectInfoAccessor = ServiceLocator.Current.GetInstance<IProjectAttributesAccessor>();
            foreach (var layout in layoutController)
            {
                var key = FileDialogLocationKeyPrefix + layout.Name;
                projectInfoAccessor.RemoveAttribute(key);
            }
        }
    }
}
