/*
 * Holds the string and integer constants shared inside this assembly: argument names, application
 * and panel-service message identifiers, names of persistence sections and keys, limits for the
 * window-list menu count, and two shutdown priority levels. The class is internal and its
 * constructor is private, so code outside the class cannot create an instance and reads the
 * constants through the type name.
 */
using System;

namespace Callalor.DDP.Constants
{
	/// <summary>
	/// Provides common constant fields related to the names of the Callalor.DDP framework parameters.
	/// </summary>
	internal class DDPConstants
	{
		/// <summary>
		/// frame property constants
		/// </summary>
		public const String ActivateApplicationMessage = "ACTIVATE_APPLICATION";
		/// <summary>
		/// Argument keys use the prefixes Arg_ and Args_, and their values mix casing, for example
		/// "tickcount" next to "CreateStartAssembly". A caller should pass the constant itself
		/// rather than retype its text.
		/// </summary>
		public const String Arg_CreateStartAssembly = "CreateStartAssembly";
		public const String Arg_DeleteResourcesCacheFile = "DeleteResourcesCacheFile";
		public const String Arg_InitRemotePanelUpdate = "initRemotePanelUpdaterAtOnce";
		public const String Arg_LoadingSequence = "LoadingSequence";
		public const String Arg_NoSplashScreenInfo = "NoSplashScreenInfo";
		public const String Arg_StartWithoutGlobalHooks = "startWithoutGlobalHooks";
		public const String Arg_StartWithoutSplash = "startWithoutSplashScreen";
		public const String Arg_Tickcount = "tickcount";
		public const String Arg_UseExternalSplashImage = "externalSplashImage";
		public const String Args_AskOnClose = "askonclose";
		public const String Args_ConfigXml = "configxml";
		public const String Args_Culture = "Culture";
		public const String Args_DefaultMDIWindowStyle = "defaultmdiwindowstyle";
		public const String Args_Height = "height";
		public const String Args_Left = "left";
		/// <summary>
		/// Has the same text as Arg_LoadingSequence, so the two constants are interchangeable
		/// wherever only the value is compared.
		/// </summary>
		public const String Args_LoadingSequence = "LoadingSequence";
		public const String Args_SelectActiveProject = "SelectActiveProject";
		public const String Args_StartWithoutActiveProject = "StartWithoutActiveProject";
		public const String Args_TitlebarFirstPartOfText = "titlebarfirstpartoftext";
		public const String Args_TitlebarText = "titlebartext";
		public const String Args_Top = "top";
		public const String Args_Width = "width";
		public const String Args_WindowState = "windowstate";
		public const String Args_WindowStyle = "windowstyle";
		public const String Args_XpStyle = "xpstyle";
		public const String Args_ConfigurationName = "configName";
		public const String Arg_HideDesktopIcons = "hideDesktopIcons";
		public const String Arg_UseCustomizedMaximizedState = "useCustomizedMaximizedState";
		public const String Arg_MinimizeAllBeforePanelsVisibilityChanged = "minimizeAllBeforePanelsVisibilityChanged";
		/// <summary>
		/// Message identifiers are plain upper-case strings. Each must keep its exact text, because
		/// sender and receiver match on the value and not on the constant's name.
		/// </summary>
		public const String DeActivateApplicationMessage = "DEACTIVATE_APPLICATION";
		public const String HandledMessage = "MESSAGE_HANDLED";
		public const String HelpFile = "IndraWorks_UsersGuide.chm";		
		public const String RegisterForPanelServiceMessages = "REGISTER_FOR_PANELSERVICE_MESSAGES";
		public const String UnRegisterForPanelServiceMessages = "UNREGISTER_FOR_PANELSERVICE_MESSAGES";
		public const String RestartInfoSection = "RestartInfoSection";
		public const String RestartInfoLastFocusedWindow = "LastFocusedWindow";
		public const String RestartInfoLastFocusedDocumentWindow = "LastFocusedDocumentWindow";
		public const String RestartInfoLastFocusedToolWindow = "LastFocusedToolWindow";
		/// <summary>
		/// Names a setting key, not a flag value. Whether layout restoring is skipped depends on
		/// what is stored under this key.
		/// </summary>
		public const String IgnoreRestoreLayoutInStartup = "IgnoreRestoreLayoutInStartup";
		public const String DefaultPerspectiveWorkAreaWidth = "DefaultPerspectiveWorkAreaWidth";
		public const String DefaultPerspectiveWorkAreaHeight = "DefaultPerspectiveWorkAreaHeight";
		public const String DocWindowListSection = "DocWindowList";
		/// <summary>
		/// Key for the number of document windows listed in the menu, kept in the DocWindowList
		/// section named just above.
		/// </summary>
		public const String DocWindowCount = "DisplayedWindowsInMenu";

		/// <summary>
		/// The default of 10 lies inside the range 4 to 16 given by the next two constants. A
		/// changed default should stay within that range.
		/// </summary>
		public const Int32 DocWindowMenu_DefaultCount = 10;
		public const Int32 DocWindowMenu_DefaultCountMin = 4;
		public const Int32 DocWindowMenu_DefaultCountMax = 16;

		/// <summary>
		/// priority level of the ddp shutdown items
		/// </summary>
		public const Int32 OPDShutDownPriorityLevel = 641;
		/// <summary>
		/// Differs from the OPD level above by one, so the two shutdown items carry distinct
		/// priority values.
		/// </summary>
		public const Int32 ENGShutDownPriorityLevel = 642;

		/// <summary>
		/// private constructor for preventing the initialization of this class.
		/// </summary>
		private DDPConstants() { }
	}
}
