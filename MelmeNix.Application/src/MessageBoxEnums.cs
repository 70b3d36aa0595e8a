/*
 * Defines the application's own message box enums; each alias shares the value of the name it
 * points to.
 */
namespace MelmeNix.Application
{
    public enum DefaultButton
    {
        Button1 = 1,
        Button2 = 2,
        Button3 = 3,
        // The names the actions use.
        First = Button1,
        Second = Button2,
        Third = Button3,
        Default = Button1
    }

    /// <summary>
    /// Values start at 1, so an unset field, which holds 0, matches no named button set.
    /// </summary>
    public enum MessageBoxButtons
    {
        OK = 1,
        OKCancel = 2,
        AbortRetryIgnore = 3,
        RetryCancel = 4,
        YesNo = 5,
        YesNoCancel = 6,
        // The names the message box callers use.
        Ok = OK,
        OkCancel = OKCancel,
        StopCancel = 7
    }

    public enum MessageBoxIcon
    {
        Error = 0,
        Exclamation = 1,
        Hand = 2,
        Information = 3,
        None = 4,
        Question = 5,
        Stop = 6,
        Warning = 7
    }

    /// <summary>
    /// Aliases such as Ok for OK share a value, so ToString may return either name; compare values,
    /// not names.
    /// </summary>
    public enum MessageBoxResult
    {
        OK = 1,
        Cancel = 2,
        Yes = 3,
        No = 4,
        Retry = 5,
        Ignore = 6,
        Abort = 7,
        None = 8,
        // The names the message box callers use.
        Ok = OK,
        TryAgain = 9,
        Continue = 10
    }
}
