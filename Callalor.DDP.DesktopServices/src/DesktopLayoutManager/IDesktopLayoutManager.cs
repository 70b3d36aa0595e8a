/*
 * Declares the layout manager contract: saving, restoring, deleting and checking layouts by guid,
 * toggling menu and tooltip display options that each pair with a change event, resetting tool
 * window and bar layouts, and switching perspectives.
 */
using System;

namespace Callalor.DDP.DesktopServices.DesktopLayoutManager
{
	/// <summary>
	/// This interface defines the methods that can be called on the Layout Manager service.
	/// </summary>
	public interface IDesktopLayoutManager
	{
		void SaveCurrentLayout( string guid );
		void RestoreLayout( string guid );
		void DeleteLayout( string guid );
		bool IsLayoutAvailable( string guid );

		string CurrentLayout
		{
			get;
		}

		bool EnableCustomizing
		{
			get;
			set;
		}
		event LayoutLoadedEventHandler LayoutLoaded;
		/// <summary>
		/// LayoutLoaded2 carries LayoutLoadedEventArgs, while LayoutLoaded passes only the sender.
		/// </summary>
		event LayoutLoaded2EventHandler LayoutLoaded2;
		event LayoutLoadingEventHandler LayoutLoading;
		event LayoutSavingEventHandler LayoutSaving;


		bool RestoreDefaultLayout
		{
			get;
			set;
		}

		event EventHandler RestoreDefaultLayoutChanged;


		bool ShowFullMenus
		{
			get;
			set;
		}

		event EventHandler ShowFullMenusChanged;


		bool ShowFullMenusOnHover
		{
			get;
			set;
		}

		event EventHandler ShowFullMenusOnHoverChanged;


		bool ShowToolTips
		{
			get;
			set;
		}

		event EventHandler ShowToolTipsChanged;


		bool ShowShortcutKeysInToolTips
		{
			get;
			set;
		}

		event EventHandler ShowShortcutKeysInToolTipsChanged;


		MenuAnimation MenuAnimation
		{
			get;
			set;
		}

		event EventHandler MenuAnimationChanged;

		void ResetToolWindowLayout();

		void ResetMenuAndToolbarLayout();


		/// <summary>
		/// Perspectives are identified by guid strings like layouts, and ActivePerspective reads
		/// back the current one.
		/// </summary>
		void ActivatePerspective(string guid);
		string ActivePerspective { get; }

	}
}
