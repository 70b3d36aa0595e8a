/*
 * Exposes the list-selection settings of a SelectFromListAction as read-only properties for the
 * menu editor, each tagged with the Behavior category and a description. The base DDPActionWrapper
 * holds the action in wrappedObject; every getter casts it back to SelectFromListAction and
 * returns the matching value, and since there are no setters none of them can be changed through
 * this wrapper.
 */
using System;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;

namespace Callalor.DDP.DDPMenuEditor
{
	/// <summary>
	/// Summary description for SelectFromListActionWrapper.
	/// </summary>
	public class DDPSelectFromListActionWrapper : DDPActionWrapper
	{
		#region Class Public  Properties
		[DDPMenuEditorCategory("Behavior")]
		[DDPMenuEditorDescription("Specifies whether the TextBox portion of the Action's representation automatically resizes to accommodate its contents.")]
		public bool AutoSize 
		{
			get
			{
				// The cast holds because the only constructor takes a SelectFromListAction;
				// another type in wrappedObject would raise InvalidCastException.
				return((SelectFromListAction)wrappedObject).AutoSize;
			}
		}

		[DDPMenuEditorCategory("Behavior")]
		[DDPMenuEditorDescription("Specifies whether the DropDownList portion of the Action's representation automatically resizes to accommodate its contents.")]
		public bool DropDownAutoSize
		{
			get
			{
				return((SelectFromListAction)wrappedObject).DropDownAutoSize;
			}
		}

		[DDPMenuEditorCategory("Behavior")]
		[DDPMenuEditorDescription("Specifies the appearance of the DropDownList portion of the Action's representation.")]
		public DropDownListStyle DropDownListStyle
		{
			get
			{
				return((SelectFromListAction)wrappedObject).DropDownListStyle;
			}
		}
		
		[DDPMenuEditorCategory("Behavior")]
		[DDPMenuEditorDescription("Specifies the Width of the DropDownList portion of the Action's representation.")]
		public int DropDownWidth
		{
			get
			{
				return((SelectFromListAction)wrappedObject).DropDownWidth;
			}
		}
		
		[DDPMenuEditorCategory("Behavior")]
		[DDPMenuEditorDescription("Specifies the maximum number of characters that can be entered into the TextBox portion of the Action's representation.")]
		public int MaxLength
		{
			get
			{
				return((SelectFromListAction)wrappedObject).MaxLength;
			}
		}
		
		[DDPMenuEditorCategory("Behavior")]
		[DDPMenuEditorDescription("Specifies the Width of the Action representation.")]
		public int Width
		{
			get
			{
				return((SelectFromListAction)wrappedObject).Width;
			}
		}
		#endregion

		#region Class Constructors
		/// <summary>
		/// Only passes the action to the base class; this type keeps no state of its own.
		/// </summary>
		public DDPSelectFromListActionWrapper(SelectFromListAction wrappedSelectFromListAction) : base(wrappedSelectFromListAction)
		{
		}
		#endregion
	}
}
