/*
 * Two states, add allowed (0) or not allowed (1); the later names are aliases of these.
 */
namespace MelmeNix.Application.Model
{
    public enum AddButtonState
    { 
        AllowedAdd,
        NotAllowAdd,
        // The names the views use.
        Allowed = AllowedAdd,
        NotAllowed = NotAllowAdd,
        Normal = AllowedAdd,
        Visible = AllowedAdd,
        InVisible = NotAllowAdd
    }
}
