namespace Callalor.DDP.DesktopFoundationLayer.DesktopFrameManagerImplementation
{
    /// <summary>
    /// Names of all available settings that can be saved or loaded by a <see cref="WindowSetting"/> object
    /// </summary>
    public enum Settings
    {
        /// <summary>
        /// setting name for the <see cref="WindowSetting.WindowState"/> property
        /// </summary>
        WindowState,
        /// <summary>
        /// setting name for the <see cref="WindowSetting.Top"/> property
        /// </summary>
        Top,
        /// <summary>
        /// setting name for the <see cref="WindowSetting.Left"/> property
        /// </summary>
        Left,
        /// <summary>
        /// setting name for the <see cref="WindowSetting.Width"/> property
        /// </summary>
        Width,
        /// <summary>
        /// setting name for the <see cref="WindowSetting.Height"/> property
        /// </summary>
        Height,
        /// <summary>
        /// setting name for the <see cref="WindowSetting.Bounds"/> property
        /// </summary>
        Bounds,
        /// <summary>
        /// setting name for the <see cref="WindowSetting.MenubarVisible"/> property
        /// </summary>
        MenubarVisible,
        /// <summary>
        /// setting name for the <see cref="WindowSetting.Icon"/> property
        /// </summary>
        Icon,
        /// <summary>
        /// setting name for the <see cref="WindowSetting.XPStyle"/> property
        /// </summary>
        XPStyle,
        /// <summary>
        /// setting name for the <see cref="WindowSetting.MDIStyle"/> property
        /// </summary>
        MDIStyle,
        /// <summary>
        /// setting name for the <see cref="WindowSetting.SaveSettings"/> method
        /// </summary>
        All
    };
}
