/*
 * Draws one row of the action GUID list: a 16-pixel icon square, then a label and the action's
 * GUID. The list control sets Action and Rectangle before calling DrawItem. ToString returns the
 * GUID, so that is the text the ListBox reports for the selected entry.
 */
using System;

using System.Windows.Forms;
using System.Drawing;
using Callalor.DDP.DesktopObjects.Actions;
using Action = Callalor.DDP.DesktopObjects.Actions.Action;

namespace Callalor.DDP.DDPMenuEditor
{
	public class DDPMenuEditorGUIDListItem : Control
	{
        private Action action;
        private Rectangle rect;
        
        public Rectangle Rectangle
        {
        	set{rect = value;}
        }
        
        public Action Action
        {
        	set{action = value;}
        }
        
        public override string ToString()
        {
            return action.GUID;
        }
		
		public void DrawItem(DrawItemEventArgs args)
		{
			Brush foreColor;
			Graphics g = args.Graphics;
			// Nonzero only when the Selected bit is set, whatever other state bits such as Focus
			// are present.
			int focusFillInt = ((int)args.State) & (int)DrawItemState.Selected;
			
			//Icon picture rectangle
			Rectangle iconRect = new Rectangle(rect.X, rect.Y, 16, 16);
			g.FillRectangle(System.Drawing.SystemBrushes.Control, iconRect);
			
			string errorIconString = string.Empty;
			// When an action has an invalid override, the error icon is drawn and the error string
			// replaces the action text as the label.
			if(DDPActionErrorManager.GetInstance().HasInvalidOverride(action))
			{
				//For invalid actions, draw the error icon in the icon rectangle.
				g.DrawIcon(DDPActionErrorManager.GetInstance().ErrorIcon.Icon, iconRect);
				errorIconString = DDPActionErrorManager.GetInstance().ErrorString.Text;
			}
			else if(action.Icon.Icon != null)
			{
				//Otherwise draw the action's icon.
				g.DrawIcon(action.Icon.Icon,iconRect);
			}
			
			// Unselected rows get their text area repainted in the control colour, while selected
			// rows keep the highlight drawn by DrawBackground.
			if(focusFillInt == 0)
			{
				//Text rectangle
				Rectangle textRect = new Rectangle(rect.X+iconRect.Width, rect.Top, rect.Width-iconRect.Width, iconRect.Height);
				g.FillRectangle(System.Drawing.SystemBrushes.Control, textRect);
			}
			
			if(focusFillInt == 0)
			{
				foreColor = System.Drawing.SystemBrushes.ControlText;
			}
			else
			{
				foreColor = System.Drawing.Brushes.White;
			}
			
			if(errorIconString == string.Empty)
			{
				errorIconString = action.Text.Text;
			}
			
			// Text starts just right of the icon square, at the row's top, using this item
			// control's own Font.
			g.DrawString(errorIconString+" "+action.GUID, Font, foreColor, iconRect.Left+iconRect.Width, iconRect.Top, StringFormat.GenericDefault);
			
		}
	}
}
