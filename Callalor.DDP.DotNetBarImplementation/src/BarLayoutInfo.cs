/*
 * Captures the layout of one DotNetBar bar (dock side, floating rectangle, dock row, offset within
 * that row and visibility) plus an optional custom caption, and converts it to a byte array and
 * back. The values come from one of three sources: a live bar, a menubar or toolbar action
 * container, or a byte array written earlier by CreateByteArray. GetInfoFromByteArray must read
 * the fields in exactly the order CreateByteArray writes them, because the stream carries no field
 * names.
 */
using System;
using System.Drawing;
using System.IO;

using DevComponents.DotNetBar;

using Callalor.DDP.DesktopObjects.Actions;

namespace Callalor.DDP.DotNetBarImplementation.GUI
{
	/// <summary>
	/// BarLayoutInfo stores information about the layout of one DotNetBar Bar.
	/// </summary>
	/// <remarks>
	/// This layout information is required since structured items don't store any layout information.
	/// In other words: this is a custom data provider for structured items that represent a bar.
	/// </remarks>
	internal class BarLayoutInfo
	{
		/// <summary>
		/// Bar this layout belongs to; ReleaseRefs clears it, after which Bar returns null.
		/// </summary>
		protected BarGUI _bar;

		protected eDockSide _dockSide;
		protected Rectangle _floatPos = Rectangle.Empty;
		/// <summary>
		/// -1 marks a row index not yet taken from a bar; GetInfoFromMenubar sets -2 and
		/// GetInfoFromToolbar sets -1.
		/// </summary>
		protected int _rowIndex = -1;
		protected int _rowOffset = -1;
		protected bool _visible;
		protected string _text;
		/// <summary>
		/// True only after SetCustomText and until ResetCustomText; it decides whether _text is
		/// written to and read from the byte array at all.
		/// </summary>
		protected bool _textChanged;


		internal BarLayoutInfo( BarGUI bar )
		{
			_bar = bar;
		}

		internal BarGUI Bar
		{
			get { return _bar; }
		}

		internal byte[] CreateByteArray()
		{
			// Layout is Int32 dock side, four Int32 for X, Y, Width and Height, Int32 row index,
			// Int32 row offset, Boolean visible and Boolean text flag, which makes 30 bytes,
			// followed by the length-prefixed text only when the flag is true.
			MemoryStream        memStream = new MemoryStream();
			BinaryWriter        binWriter = new BinaryWriter( memStream );

			binWriter.Write( (int) _dockSide );
			binWriter.Write( _floatPos.X );
			binWriter.Write( _floatPos.Y );
			binWriter.Write( _floatPos.Width );
			binWriter.Write( _floatPos.Height );
			binWriter.Write( _rowIndex );
			binWriter.Write( _rowOffset );
			binWriter.Write( _visible );

			binWriter.Write( _textChanged );
			if ( _textChanged )
			{
				binWriter.Write( _text );
			}

			// Closing the writer flushes it into the stream first; ToArray still works on the
			// closed MemoryStream.
			binWriter.Close();
			byte[] data = memStream.ToArray();
			memStream.Close();

			return data;
		}

		internal eDockSide DockSide
		{
			get { return _dockSide; }
		}

		internal Rectangle FloatPos
		{
			get { return _floatPos; }
		}

		private static Rectangle GetFloatingPosition( Bar bar )
		{
			int x=0, y=0, widht=0, height=0;

			// Only floating bars get a parsed rectangle; docked bars return one with all four
			// values 0.
			if ( bar.DockSide == eDockSide.None ) 
			{
				// Any parse failure is swallowed: values parsed before the failure are kept and
				// the rest stay 0.
				try
				{
					// Takes the comma-separated numbers inside the fpos attribute of the layout
					// definition text, so fpos="10, 20, 200, 40" gives x 10, y 20, width 200 and
					// height 40.
					string layoutDef = bar.LayoutDefinition;
					int start = layoutDef.IndexOf( "fpos=\"" );
					layoutDef = layoutDef.Substring( start + "fpos=\"".Length );
					int end = layoutDef.IndexOf( "\"" );
					layoutDef = layoutDef.Substring( 0, end );
					string[] dimensions = layoutDef.Split ( new char[]{','} );
					x = Convert.ToInt32( dimensions[0].Trim() );
					y = Convert.ToInt32( dimensions[1].Trim() );
					widht = Convert.ToInt32( dimensions[2].Trim() );
					height = Convert.ToInt32( dimensions[3].Trim() );
				}
				catch ( Exception )
				{
					// ignore errors an return rectangle anyway
				}
			}

			return new Rectangle( x, y, widht, height );
		}

		/// <summary>
		/// Menubar is tested before Toolbar; a container of any other type leaves the current
		/// values unchanged.
		/// </summary>
		internal void GetInfoFromActionContainer( ActionContainer container )
		{
			Menubar mBar = container as Menubar;
			if ( mBar != null )
			{
				GetInfoFromMenubar( mBar );
				return;
			}
			Toolbar tBar = container as Toolbar;
			if ( tBar != null )
			{
				GetInfoFromToolbar( tBar );
			}
		}

		internal void GetInfoFromByteArray( byte[] data )
		{
			MemoryStream memStream = new MemoryStream( data, false );
			BinaryReader binReader = new BinaryReader( memStream );

			// Reads in the same order CreateByteArray writes, and reads the text only when the
			// flag says it was written.
			_dockSide = (eDockSide) binReader.ReadInt32();
			_floatPos = new Rectangle( binReader.ReadInt32(), binReader.ReadInt32(), binReader.ReadInt32(), binReader.ReadInt32() );
			_rowIndex = binReader.ReadInt32();
			_rowOffset = binReader.ReadInt32();
			_visible = binReader.ReadBoolean();
			_textChanged = binReader.ReadBoolean();
			if ( _textChanged )
			{
				_text = binReader.ReadString();
			}

			binReader.Close();
			memStream.Close();
		}

		internal void GetInfoFromDotNetBar( BarGUI bar )
		{
			_dockSide = bar.DockSide;
			_floatPos = GetFloatingPosition( bar );
			_rowIndex = bar.DockLine;
			// The row offset is the coordinate along the dock edge: X for top and bottom, Y for
			// left and right; floating bars use DockOffset instead.
			if ( _dockSide == eDockSide.Top || _dockSide == eDockSide.Bottom )
			{
				_rowOffset = bar.Location.X;
			}
			else
			{
				if ( _dockSide == eDockSide.Left || _dockSide == eDockSide.Right )
				{
					_rowOffset = bar.Location.Y;
				}
				else
				{
					_rowOffset = bar.DockOffset;
				}
			}
			// When menubars are globally hidden, the bar's own Visible value is not used;
			// visibility comes from the Menubar action container instead, and is false if there is
			// none.
			if ((!bar.IsMenubar)||(Menubar.ShowMenuBars))
			{
				_visible = bar.Visible;
			} else {
				Menubar menuBar = bar.StructuredActionContainer.ActionContainer as Menubar;
				_visible = (menuBar!=null)?menuBar.Visible:false;
			}
		}

		private void GetInfoFromMenubar( Menubar bar )
		{
			// Menubars are recorded as docked at the top with row index -2 and offset 0.
			_dockSide = eDockSide.Top;
			_floatPos = Rectangle.Empty;
			_rowIndex = -2;
			_rowOffset = 0;
			_visible = bar.Visible;
		}

		private void GetInfoFromToolbar( Toolbar bar )
		{
			// A ToolbarPosition not listed here leaves _dockSide as it was.
			switch ( bar.ToolBarPosition )
			{
				case ToolbarPosition.Floating:
					_dockSide = eDockSide.None;
					break;
			    case ToolbarPosition.Top:
					_dockSide = eDockSide.Top;
					break;
			    case ToolbarPosition.Left:
					_dockSide = eDockSide.Left;
					break;
			    case ToolbarPosition.Right:
					_dockSide = eDockSide.Right;
					break;
			    case ToolbarPosition.Bottom:
					_dockSide = eDockSide.Bottom;
					break;
			}

			// Only floating toolbars keep their location and size; docked ones get an empty
			// rectangle.
			_floatPos = ( bar.ToolBarPosition == ToolbarPosition.Floating )
							? new Rectangle( bar.Location, bar.Size )
							: Rectangle.Empty;
			_rowIndex = -1;
			_rowOffset = 0;
			_visible = bar.Visible;
		}

		internal void ReleaseRefs()
		{
			_bar = null;
		}

		internal void ResetCustomText()
		{
			_text = null;
			_textChanged = false;
		}

		internal int RowIndex
		{
			get { return _rowIndex; }
			set { _rowIndex = value; }
		}

		internal int RowOffset
		{
			get { return _rowOffset; }
			set { _rowOffset = value; }
		}

		internal void SetCustomText( string text )
		{
			_text = text;
			_textChanged = true;
		}

		internal string Text
		{
			get { return _text; }
		}

		internal bool TextChanged
		{
			get { return _textChanged; }
		}

		internal bool Visible
		{
			get { return _visible; }
		}
	}
}
