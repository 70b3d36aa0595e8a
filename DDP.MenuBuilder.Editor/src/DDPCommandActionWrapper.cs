/*
 * Extends the action wrapper for command actions with one read-only Key property taken from the
 * wrapped CommandAction's key binding.
 */
using System;
using System.Windows.Forms;

using Callalor.DDP.DesktopObjects.Actions;

namespace Callalor.DDP.DDPMenuEditor
{
	public class DDPCommandActionWrapper : DDPActionWrapper
	{
		[DDPMenuEditorDescription("The KeyStroke which can be pressed to invoke the Action.")]
		[DDPMenuEditorCategory("Behavior")]
		public Keys Key { get { return ( ( CommandAction ) wrappedObject ).Key.Key; } }

		public  DDPCommandActionWrapper( CommandAction wrappedCommandAction )
			: base( wrappedCommandAction )
		{

		}
	}
}
