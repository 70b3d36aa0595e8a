namespace MelmeNix.Application.Services
{
    using System;
    using MelmeNix.Runtime;

    /// <summary>
    /// Catalogue access with queries that each take a filter expression and a sort expression; it
    /// is disposable, so the owner must release it.
    /// </summary>
    public interface IDtmCatalogueService : IDisposable
    {
        /// <summary>
        /// Changed reports whether the catalogue has changed.
        /// </summary>
        bool Changed { get; }

        /// <summary>
        /// AccessMode sets how the catalogue data is opened.
        /// </summary>
        DataAccessModeEnum AccessMode { get; set;}

        /// <summary>
        /// The events
        /// </summary>
        CatalogueServiceEvents Events { get; }

        /// <summary>
        /// Xml holds the catalogue as an XML string.
        /// </summary>
        string Xml { get; }

        IDTMCatalog Catalogue { get; }

        /// <summary>
        /// Update starts a refresh, WaitForCatalogUpdating blocks until it is done, and Cancel
        /// stops it.
        /// </summary>
        void Update();

        void WaitForCatalogUpdating();

        void Cancel();

        /// <summary>
        /// Gets the dtm vendors.
        /// </summary>
        /// <param name="filterExpression">
        /// The filter expression.
        /// </param>
        /// <param name="sort">
        /// The sort.
        /// </param>
        /// <returns>
        /// </returns>
        IDtmVendorEntry[] QueryForDtmVendor(string filterExpression, string sort);

        /// <summary>
        /// Gets the device vendors.
        /// </summary>
        /// <param name="filterExpression">
        /// The filter expression.
        /// </param>
        /// <param name="sort">
        /// The sort.
        /// </param>
        /// <returns>
        /// </returns>
        IDeviceVendorEntry[] QueryForDeviceVendor(string filterExpression, string sort);

        /// <summary>
        /// Gets the device classifications.
        /// </summary>
        /// <param name="filterExpression">
        /// The filter expression.
        /// </param>
        /// <param name="sort">
        /// The sort.
        /// </param>
        /// <returns>
        /// </returns>
        IDeviceClassificationEntry[] QueryForDeviceClassification(string filterExpression, string sort);

        /// <summary>
        /// Gets the protocols.
        /// </summary>
        /// <param name="filterExpression">
        /// The filter expression.
        /// </param>
        /// <param name="sort">
        /// The sort.
        /// </param>
        /// <returns>
        /// </returns>
        IProtocolEntry[] QueryForProtocol(string filterExpression, string sort);

        /// <summary>
        /// Gets the dtm infos.
        /// </summary>
        /// <param name="filterExpression">
        /// The filter expression.
        /// </param>
        /// <param name="sort">
        /// The sort.
        /// </param>
        /// <returns>
        /// </returns>
        IDtmInfoEntry[] QueryForDtmInfo(string filterExpression, string sort);

        /// <summary>
        /// Gets the device types.
        /// </summary>
        /// <param name="filterExpression">
        /// The filter expression.
        /// </param>
        /// <param name="sort">
        /// The sort.
        /// </param>
        /// <returns>
        /// </returns>
        IDeviceTypeInfoEntry[] QueryForDeviceType(string filterExpression, string sort);

        /// <summary>
        /// Finds device types that need the given protocol.
        /// </summary>
        IDeviceTypeInfoEntry[] QueryForDeviceTypeRequiringProtocol(Fdt.BusCategory requiredProtocol);

        /// <summary>
        /// Finds device types that support the given protocol.
        /// </summary>
        IDeviceTypeInfoEntry[] QueryForDeviceTypeSupportingProtocol(Fdt.BusCategory supportedProtocol);

        /// <summary>
        /// Gets the dtmTypes.
        /// </summary>
        /// <param name="filterExpression">
        /// The filter expression.
        /// </param>
        /// <param name="sort">
        /// The sort.
        /// </param>
        /// <returns>
        /// </returns>
        IDtmTypeEntry[] QueryForDtmType(string filterExpression, string sort);
   }
}
