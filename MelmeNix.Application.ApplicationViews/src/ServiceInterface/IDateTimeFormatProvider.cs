/*
 * Turns a DateTime value into a display string for the user interface.
 */
namespace MelmeNix.Application.ApplicationViews.ServiceInterface
{
    using System;

    public interface IDateTimeFormatProvider
    {
        string GetFormattedDateTime(DateTime value);
    }
}
