/*
 * Declares a keystroke registry that can be enabled or disabled, registers and unregisters both
 * actions and windows, exposes its entries as a Hashtable, and saves and loads key information.
 */
using System;
using System.Collections;
using Microsoft.Win32;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Windows;
using Action = Callalor.DDP.DesktopObjects.Actions.Action;

namespace Callalor.DDP.DesktopServices.KeyStrokeManager
{
	public interface IKeyStrokeManager
	{
		bool Enabled
		{
			get;
			set;
		}

		bool CheckPersistedKeyStroke
		{
			get;
			set;
		}

		Hashtable KeyStrokes
		{
			get;
		}

		void Initialize();
		void RegisterKeyStroke(Action action);
		void UnRegisterKeyStroke(Action action);
		void RegisterKeyStroke(Window window);
		void UnRegisterKeyStroke(Window window);
		void SaveKeyInfo();
		void LoadKeyInfo();
	}
}
