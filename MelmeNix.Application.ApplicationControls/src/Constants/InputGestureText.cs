/*
 * Display texts for the cut, copy and paste shortcuts shown on buttons.
 */
namespace MelmeNix.Application.ApplicationControls.Ribbon.Constants;

public static class InputGestureText
{
    public const string CtrlX = "Ctrl+X";
    public const string CtrlC = "Ctrl+C";
    public const string CtrlV = "Ctrl+V";
}
