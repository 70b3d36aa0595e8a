/*
 * Turns an array of classification value names into one comma-separated string of localized names.
 * Each name is trimmed and dropped if blank or exactly "notSpecified". Otherwise it gets an
 * upper-case first letter and is looked up under a resource key built from it. An
 * ArgumentNullException from the lookup shows an error box, logs the same text and falls back to
 * the capitalized name.
 */
namespace MelmeNix.Application.ApplicationViews.Service
{
    using System;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.Linq;
    using System.Text;

    using CommonServiceLocator;

    using MelmeNix.Application.FoundationObjects.Service;
    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Application.Infrastructure.Extension;
    using MelmeNix.Application.Infrastructure.Utility;
    using MelmeNix.Application.Services;

    /// <summary>
    /// The service that provide the <see cref="ClassificationValueProvider"/>.
    /// </summary>
    [Export(typeof(IClassificationValueProvider))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ClassificationValueProvider : IClassificationValueProvider
    {
        /// <summary>
        /// {0} receives the capitalized classification name, e.g. "fieldDevice" gives a key ending
        /// in DeviceClassification_FieldDevice.
        /// </summary>
        private const string ClassificationNameResourceKeyFormat = "MelmeNix.Application.Resources:Ui.ApplicationResource:DeviceClassification_{0}";
        private const string ClassificationNotSupportedTextKey = "MelmeNix.Application.Resources:Ui.ApplicationResource:ClassificationValueProvider_Text_NotSupport";

        [Import]
        public ILocalizeService LocalizeService { get; set; }

        /// <summary>
        /// Compose the classification values to a comprehensive string.
        /// </summary>
        /// <param name="classificationNames">The value names of the classification enumeration to compose.</param>
        /// <returns>The comprehensive string.</returns>
        public string ComposeClassification(string[] classificationNames)
        {
            Throws.IfNull(classificationNames, "classificationNames");
            // Empty strings from GetClassificationName are filtered out, so skipped entries leave
            // no empty slot; each kept name is appended with a trailing comma.
            var result = classificationNames.Select(GetClassificationName)
                                            .Where(classificationName => !string.IsNullOrEmpty(classificationName))
                                            .Aggregate(string.Empty, (current, classificationName) => current + "{0},".FormatWith(classificationName));
            // Drops the last trailing comma: ["a", "", "b"] with lookups A and B builds "A,B," and
            // returns "A,B"; when every entry is skipped the result is an empty string.
            return string.IsNullOrEmpty(result) ? result : result.Substring(0, result.Length - 1);
        }

        private string GetClassificationName(string classificationName)
        {
            if (string.IsNullOrWhiteSpace(classificationName))
            {
                return string.Empty;
            }

            var classificationValue = classificationName.Trim();

            //The "NotSpecified" is not needed.
            if (classificationValue == "notSpecified")
            {
                return string.Empty;
            }

            // Only the first character is upper-cased and the rest keeps its casing, so
            // "fieldDevice" becomes "FieldDevice".
            var classificationNameWithFirstUpper = classificationValue.First().ToString(CultureInfo.CurrentCulture).ToUpper(CultureInfo.InvariantCulture) + classificationValue.Substring(1);
            var resourceKey = ClassificationNameResourceKeyFormat.FormatWith(classificationNameWithFirstUpper);
            try
            {
                return LocalizeService.GetLocalizedStringByFullKey(resourceKey);
            }
            catch (ArgumentNullException exception)
            {
                // Only ArgumentNullException is caught here; other exceptions propagate to the
                // caller. The message combines the not-supported text, formatted with the
                // capitalized name, with the exception text.
                var stringBuilder = new StringBuilder();
                stringBuilder.AppendFormat(CultureInfo.CurrentCulture, LocalizeService.GetLocalizedStringByFullKey(ClassificationNotSupportedTextKey), classificationNameWithFirstUpper);
                stringBuilder.Append(Environment.NewLine);
                stringBuilder.Append(exception);
                ServiceLocator.Current.GetInstance<IMessageBoxService>().Show(stringBuilder.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Error);

                Log4NetService.Instance.LogError(this, stringBuilder.ToString());

                return classificationValue.First().ToString(CultureInfo.CurrentCulture).ToUpper(CultureInfo.InvariantCulture) + classificationValue.Substring(1);
            }
        }
    }
}
