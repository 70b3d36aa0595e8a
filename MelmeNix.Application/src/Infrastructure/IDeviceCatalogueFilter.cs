/*
 * Holds the catalogue's DevExpress filter criteria and an allowed-only switch, and can save the
 * criteria to XML and restore them from it.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using DevExpress.Data.Filtering;

namespace MelmeNix.Application.Infrastructure
{
    public interface IDeviceCatalogueFilter : INotifyPropertyChanged
    {
        event EventHandler FilterOnAllowedChanged;

        ICommand FilterOnAllowedCommand { get; set; }

        CriteriaOperator DataFilter { get; set; }

        bool UseFilterOnAllowed { get; set; }

        bool IsFilterOnAllowedEnable { get; set; }

        bool IsResettingOrRestoringLayout { get; set; }

        void RestoreDeviceFilterCriteria();

        void UpdateFilter();

        string SaveDeviceFilterCriteriaToXml();

        /// <summary>
        /// Counterpart of SaveDeviceFilterCriteriaToXml.
        /// </summary>
        void RestoreDeviceFilterCriteriaFromXml(string filterXml);
    }
}
