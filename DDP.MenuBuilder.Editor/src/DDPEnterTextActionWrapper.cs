using System;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;

namespace Callalor.DDP.DDPMenuEditor
{
	/// <summary>
	/// Read-only view of an EnterTextAction's text box settings; the getters throw if the wrapped
	/// object is not an EnterTextAction.
	/// </summary>
	public class DDPEnterTextActionWrapper : DDPActionWrapper
	{
		#region Properties
		
		//The automatic sizing state for the underlying action.
		[DDPMenuEditorCategory("Behavior")]
		[DDPMenuEditorDescription("Specifies whether the TextBox representing the Action automatically resizes to accommodate its contents.")]
		public bool AutoSize
		{
			get
			{
				return ((EnterTextAction)this.wrappedObject).AutoSize;
			}
		}
		
		//The maximum number of characters which can be entered into the relevant underlying TextBox.
		[DDPMenuEditorCategory("Behavior")]
		[DDPMenuEditorDescription("Controls the maximum number of characters which can be entered into the TextBox representing the Action.")]
		public int MaxLength
		{
			get
			{
				return ((EnterTextAction)this.wrappedObject).MaxLength;
			}
		}
		
		//The width of the underlying action.
		[DDPMenuEditorCategory("Behavior")]
		[DDPMenuEditorDescription("The Width of the TextBox representing the Action.")]
		public int Width
		{
			get
			{
				return ((EnterTextAction)this.wrappedObject).Width;
			}
		}
		#endregion
		
		public DDPEnterTextActionWrapper( EnterTextAction wrappedEnterTextAction ) : base( wrappedEnterTextAction )
		{

		}
	}
}
