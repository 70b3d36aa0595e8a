using System;
using System.Linq;

namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// Interface for getting mapping information between View and ViewModel types
    /// </summary>
    public interface IViewAndViewModelMappings
    {
        /// <summary>
        /// Gets view type from ViewModel type.
        /// </summary>
        /// <param name="viewModelType">The type of ViewModel</param>
        /// <returns>View type.</returns>
        Type GetViewTypeFromViewModelType(Type viewModelType);
    }
}
