/*
 * Answers whether the language for a given culture is installed.
 */
using System.Globalization;

namespace MelmeNix.Application.Services
{
    public interface IApplicationLanguagesService
    {
        bool CheckIsLanguageInstalled(CultureInfo cultureInfo);
    }
}
