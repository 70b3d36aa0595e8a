/*
 * Holds the shared string and integer constants for startup and window handling. These are startup
 * argument names, message strings for application activation and panel-service registration, keys
 * for restart and document-window-list settings, the bounds on how many document windows a menu
 * lists, and two shutdown priority levels. Every member is a compile-time constant, so its value
 * is built into the code that uses it, and changing one requires rebuilding those callers. The
 * private constructor keeps the class from being instantiated.
 */
namespace Callalor.DDP.Constants
{
	/// <summary>
	/// DDPConstants.
	/// </summary>
	internal class DDPConstants
	{
		public const string ActivateApplicationMessage = "ACTIVATE_APPLICATION";
		public const string Arg_CreateStartAssembly = "CreateStartAssembly";
        public const string Arg_DeleteResourcesCacheFile = "DeleteResourcesCacheFile";
		public const string Arg_InitRemotePanelUpdate = "initRemotePanelUpdaterAtOnce";
		/// <summary>
		/// Has the same text as Args_LoadingSequence, so both constants name one and the same
		/// argument.
		/// </summary>
		public const string Arg_LoadingSequence = "LoadingSequence";
		public const string Arg_NoSplashScreenInfo = "NoSplashScreenInfo";
        public const string Arg_StartWithoutGlobalHooks = "startWithoutGlobalHooks";
        public const string Arg_StartWithoutSplash = "startWithoutSplashScreen";
		public const string Arg_Tickcount = "tickcount";
        public const string Arg_UseExternalSplashImage =	"externalSplashImage";

		public const string Args_AskOnClose = "askonclose";
		public const string Args_ConfigXml = "configxml";
		public const string Args_Culture = "Culture";
		public const string Args_DefaultMDIWindowStyle = "defaultmdiwindowstyle";
		public const string Args_Height = "height";
		public const string Args_Left = "left";
		public const string Args_LoadingSequence = "LoadingSequence";
		public const string Args_SelectActiveProject = "SelectActiveProject";
		public const string Args_StartWithoutActiveProject = "StartWithoutActiveProject";
		public const string Args_TitlebarFirstPartOfText = "titlebarfirstpartoftext";
		public const string Args_TitlebarText = "titlebartext";
		public const string Args_Top = "top";
		public const string Args_Width = "width";
		public const string Args_WindowState = "windowstate";
		public const string Args_WindowStyle = "windowstyle";
		public const string Args_XpStyle = "xpstyle";
        public const string Args_ConfigurationName = "configName";
		
		public const string Arg_HideDesktopIcons = "hideDesktopIcons";
        public const string Arg_UseCustomizedMaximizedState = "useCustomizedMaximizedState";
		public const string Arg_MinimizeAllBeforePanelsVisibilityChanged = "minimizeAllBeforePanelsVisibilityChanged";

		public const string DeActivateApplicationMessage = "DEACTIVATE_APPLICATION";
		public const string HandledMessage = "MESSAGE_HANDLED";
		public const string HelpFile = "IndraWorks_UsersGuide.chm";
		/// <summary>
		/// The register and unregister message strings differ only by the UN prefix, and this
		/// string is a substring of the unregister one, so a substring test for it would also match
		/// the unregister message.
		/// </summary>
		public const string RegisterForPanelServiceMessages = "REGISTER_FOR_PANELSERVICE_MESSAGES";
		public const string UnRegisterForPanelServiceMessages = "UNREGISTER_FOR_PANELSERVICE_MESSAGES";

        public const string RestartInfoSection					= "RestartInfoSection";
        public const string RestartInfoLastFocusedWindow		= "LastFocusedWindow";
        public const string RestartInfoLastFocusedDocumentWindow = "LastFocusedDocumentWindow";
        public const string RestartInfoLastFocusedToolWindow	= "LastFocusedToolWindow";
        public const string IgnoreRestoreLayoutInStartup		= "IgnoreRestoreLayoutInStartup";
        public const string DefaultPerspectiveWorkAreaWidth		= "DefaultPerspectiveWorkAreaWidth";
        public const string DefaultPerspectiveWorkAreaHeight	= "DefaultPerspectiveWorkAreaHeight";

		// Doc window list
        public const string DocWindowListSection				= "DocWindowList";
        /// <summary>
        /// The stored key text is DisplayedWindowsInMenu rather than the constant's name, so saved
        /// settings carry that text.
        /// </summary>
        public const string DocWindowCount						= "DisplayedWindowsInMenu";
		/// <summary>
		/// The default of 10 lies inside the range 4 to 16 given by the next two constants; keep it
		/// inside that range if either bound changes.
		/// </summary>
		public const int	DocWindowMenu_DefaultCount			= 10;
        public const int	DocWindowMenu_DefaultCountMin		= 4;
        public const int	DocWindowMenu_DefaultCountMax		= 16;

        public const int	OPDShutDownPriorityLevel			= 641;
        public const int	ENGShutDownPriorityLevel			= 642;

		// make this instance uncreatable
		private DDPConstants()
		{
		}
	}
}
