using System.Collections.ObjectModel;
using MelmeNix.Application.Infrastructure;

namespace MelmeNix.Application.Services {
    public interface IUiLayoutPersistentService {

        /// <summary>
        /// Saves the layout of the UI controls as project attribute.
        /// </summary>
        /// <param name="layoutController">The layout controller to save.</param>
        void SaveUiLayoutAsProjectAttributes(ILayoutController layoutController);
        /// <summary>
        /// Reads the layout of the UI controls form project attribute.
        /// </summary>
        /// <param name="layoutController">The layout controller which will be controlled by the returned data</param>
        /// <returns>The key value pairs represent the UI controller id and its layout serialized with json</returns>
        ReadOnlyDictionary<string, string> ReadUiLayoutFromProjectAttribute(ILayoutController layoutController);
        /// <summary>
        /// Removes the layout of the UI controls from the project attribute.
        /// </summary>
        /// <param name="layoutController">The UI layout controller.</param>
        void RemoveUiLayoutFromProjectAttributes(ILayoutController layoutController);
    }
}
