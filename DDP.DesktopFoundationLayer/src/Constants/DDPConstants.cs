namespace Callalor.DDP.Constants
{
  using System;

  /// <summary>
  /// Holds only string and integer constants shared as command-line argument names, message
  /// identifiers and user-storage keys; the private constructor keeps it from being instantiated.
  /// </summary>
  internal class DDPConstants
  {
    public const string ActivateApplicationMessage = "ACTIVATE_APPLICATION";
    public const string Arg_CreateStartAssembly = "CreateStartAssembly";
    public const string Arg_DeleteResourcesCacheFile = "DeleteResourcesCacheFile";
    public const string Arg_InitRemotePanelUpdate = "initRemotePanelUpdaterAtOnce";
    /// <summary>
    /// Same text as Args_LoadingSequence, so both names select one argument; changing one without
    /// the other splits them.
    /// </summary>
    public const string Arg_LoadingSequence = "LoadingSequence";
    public const string Arg_NoSplashScreenInfo = "NoSplashScreenInfo";
    public const string Arg_StartWithoutGlobalHooks = "startWithoutGlobalHooks";
    public const string Arg_StartWithoutSplash  = "startWithoutSplashScreen";
    /// <summary>
    /// Shows the spashscreen timespan
    /// </summary>
    public const string Arg_Tickcount = "tickcount";
    public const string Arg_UseExternalSplashImage = "externalSplashImage";
    public const string Args_AskOnClose = "askonclose";
    /// <summary>
    /// Overruling config-file path
    /// </summary>
    public const string Args_ConfigXml = "configxml";
    /// <summary>
    /// Casing differs from most keys here ("Culture", not "culture"); keep the exact spelling if
    /// lookups are case-sensitive.
    /// </summary>
    public const string Args_Culture = "Culture";
    public const string Args_DefaultMDIWindowStyle = "defaultmdiwindowstyle";
    /// <summary>
    /// height of the main window (in pixel).
    /// </summary>
    public const string Args_Height = "height";
    /// <summary>
    /// left of the main window (in pixel).
    /// </summary>
    public const string Args_Left = "left";
    public const string Args_LoadingSequence = "LoadingSequence";
    public const string Args_SelectActiveProject = "SelectActiveProject";
    public const string Args_StartWithoutActiveProject = "StartWithoutActiveProject";
    public const string Args_TitlebarFirstPartOfText = "titlebarfirstpartoftext";
    public const string Args_TitlebarText = "titlebartext";
    /// <summary>
    /// top of the main window (in pixel).
    /// </summary>
    public const string Args_Top = "top";
    /// <summary>
    /// width of the main window (in pixel).
    /// </summary>
    public const string Args_Width = "width";
    public const string Args_WindowState = "windowstate";
    public const string Args_WindowStyle = "windowstyle";
    public const string Args_XpStyle = "xpstyle";
    /// <summary>Name of the command line argument, which specifies the configuration file to use.</summary>
    public const string Args_ConfigurationName = "configName";
    /// <summary>this command line argument forces the desktop to hide all desktop icons (without changing preferences settings, unlike the GUI command line argument).</summary>
    public const string Arg_HideDesktopIcons = "hideDesktopIcons";
    /// <summary>ShellDesktopLayerPassiveXMLFileLoader looks for XML-elements "IsMainWindowMaximized" and "IsAlwaysMaximized", where both are assumed Boolean true
    /// if Arg_UseCustomizedMaximizedState is not given as "true"</summary>
    public const string Arg_UseCustomizedMaximizedState = "useCustomizedMaximizedState";
    /// <summary>this command line argument forces the minimization of all panels, before open/close panels
    /// Types of the "minimizeAllBeforePanelsVisibilityChanged" parameter:
    /// True: all panels are minimized
    /// False: all panels are normalized
    /// Not given, or any other value: no action</summary>
    public const string Arg_MinimizeAllBeforePanelsVisibilityChanged = "minimizeAllBeforePanelsVisibilityChanged";
    public const string DeActivateApplicationMessage = "DEACTIVATE_APPLICATION";
    public const string HandledMessage = "MESSAGE_HANDLED";
    public const string HelpFile = "IndraWorks_UsersGuide.chm";
    public const string RegisterForPanelServiceMessages = "REGISTER_FOR_PANELSERVICE_MESSAGES";
    public const string UnRegisterForPanelServiceMessages = "UNREGISTER_FOR_PANELSERVICE_MESSAGES";

    // user storage
    public const string RestartInfoSection = "RestartInfoSection";
    /// <summary>
    /// Key names under RestartInfoSection; renaming one makes values saved under the old key
    /// unreadable.
    /// </summary>
    public const string RestartInfoLastFocusedWindow = "LastFocusedWindow";
    public const string RestartInfoLastFocusedDocumentWindow = "LastFocusedDocumentWindow";
    public const string RestartInfoLastFocusedToolWindow = "LastFocusedToolWindow";
    /// <summary>
    /// this parameter ignores saved layout info in my startup configuration file and overwrite it with the default info or old info
    /// </summary>
    public const string IgnoreRestoreLayoutInStartup = "IgnoreRestoreLayoutInStartup";
    public const string DefaultPerspectiveWorkAreaWidth = "DefaultPerspectiveWorkAreaWidth";
    public const string DefaultPerspectiveWorkAreaHeight = "DefaultPerspectiveWorkAreaHeight";

    /// <summary>
    /// DocWindowCount is stored under this section and names how many document windows the menu
    /// lists.
    /// </summary>
    public const string DocWindowListSection = "DocWindowList";
    public const string DocWindowCount = "DisplayedWindowsInMenu";
    /// <summary>
    /// Default for the document window menu count; it lies inside the range bounded by
    /// DocWindowMenu_DefaultCountMin and DocWindowMenu_DefaultCountMax (4 to 16).
    /// </summary>
    public const int DocWindowMenu_DefaultCount = 10;
    public const int DocWindowMenu_DefaultCountMin = 4;
    public const int DocWindowMenu_DefaultCountMax = 16;

    /// <summary>
    /// The two shutdown priority levels are adjacent values, so their relative order is fixed by
    /// the one-step gap.
    /// </summary>
    public const int OPDShutDownPriorityLevel = 641;
    public const int ENGShutDownPriorityLevel = 642;

    private DDPConstants()
    {
    }
  }
}
