/*
 * Stores descriptions of opened DTM UIs as one XML string under a fixed project attribute key, and
 * reads them back from it. Both methods resolve the project attribute accessor from the service
 * locator on each call, so an accessor must be registered before either runs.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using CommonServiceLocator;

using MelmeNix.Application.Services;
using MelmeNix.Windows.Services;
using MelmeNix.Application.Interfaces.Projects;
using System.ComponentModel.Composition.Hosting;
using System.Xml.Serialization;
using Microsoft.Practices.Prism.Events;
using MelmeNix.Damain.Models;
using SydaRio.FdtContainer.Prism.Events;
using MelmeNix.Resources;
using MelmeNix.Application.Infrastructure.Controller;
using MelmeNix.Application.FoundationObjects;
using MelmeNix.Application.FoundationObjects.Helpers.InterfaceConvert;
using MelmeNix.Application.FoundationObjects.Helpers.Extensions;
namespace MelmeNix.Application.ProjectManagement.Services
{
    [Export(typeof(IOpenedDtmUiPersistentService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class OpenedDtmUiPersistentService : IOpenedDtmUiPersistentService
    {
        /// <summary>
        /// Save and read share this fixed key, so changing it leaves earlier saved values
        /// unreadable.
        /// </summary>
        private const string OpenedDtmUiAttributeName = "63C334C3-6C2C-43DE-8D76-E6AF5CE65FF6";

        #region IOpenedDtmUiPersistentService Members

        public void SaveOpenedDtmUiToProjectAttributes(IEnumerable<OpenedDtmUiInfo> uiInfos)
        {
            var projectAttributesAccess = ServiceLocator.Current.GetInstance<IProjectAttributesAccessor>();
            string xmlContent = OpenedDtmUiInfo.ToXml(uiInfos);
            // A null or empty XML result removes the attribute instead of storing an empty value
            // under the key.
            if (!string.IsNullOrEmpty(xmlContent))
            {
                projectAttributesAccess.SaveAsAttribute(OpenedDtmUiAttributeName, xmlContent);
            }
            else
            {
                projectAttributesAccess.RemoveAttribute(OpenedDtmUiAttributeName);
            }
        }

        public IEnumerable<OpenedDtmUiInfo> ReadOpenedDtmUiFromProjectAttribute()
        {
            var projectAttributesAccess = ServiceLocator.Current.GetInstance<IProjectAttributesAccessor>();
            string xmlContent;
            if (projectAttributesAccess.TryReadAttribute(OpenedDtmUiAttributeName, out xmlContent))
            {
                return OpenedDtmUiInfo.FromXml(xmlContent);
            }
            // A missing attribute gives null, not an empty sequence, so callers must check for
            // null.
            return null;
        }

        #endregion

    }
}
