/*
 * A WPF validation rule that fails only when a value's string form is empty, fetching a localized
 * message through the service locator for the error; any other value validates.
 */
using System.Globalization;
using System.Windows.Controls;
using CommonServiceLocator;
using MelmeNix.Application.Infrastructure;

namespace MelmeNix.Application.ApplicationViews.Service
{
    public class TagNameValidation : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Only an empty string fails; null passes validation.
            if (value != null && value.ToString().Length == 0)
            {
                string errorMsg = ServiceLocator.Current.GetInstance<ILocalizeService>().GetLocalizedStringByKey(
                    ResourceCategory.String, "TagName_Validation_Message");
                // The message becomes the error content the binding shows.
                return new ValidationResult(false, errorMsg);
            }

            return new ValidationResult(true, null);            
        }
    }
}
