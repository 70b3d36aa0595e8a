/*
 * A Windows Forms ProgressBar that can draw a percentage, a value or custom text centred over the
 * bar. The value properties check their ranges and throw InvalidPropertyException, the text
 * options call Refresh, and GetDisplayText decides which text is shown. Once the window handle
 * exists, a nested NativeWindow hooks WM_PAINT and draws the text over the native painting. With a
 * visual theme active it draws a white box; in classic style it keeps native painting out of the
 * text area and draws a two-colour box that follows the fill. Marquee mode is switched through the
 * window style and the PBM_SETMARQUEE message.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Microsoft.Win32;
using Callalor.DDP.BaseUtils.NativeImplementation;

namespace Callalor.DDP.ProgressBar
{
    internal class InternalProgressBar : System.Windows.Forms.ProgressBar, IInternalProgressBar
    {
        #region IInternalProgressBar Members

        /// <summary>
        /// The explicit interface members forward to the base control, so callers through
        /// IInternalProgressBar see the same values as the ProgressBar itself.
        /// </summary>
        int IInternalProgressBar.Step
        {
            get { return base.Step; }
            set { base.Step = value; }
        }

        int IInternalProgressBar.Top
        {
            get { return base.Top; }
            set { base.Top = value; }
        }

        int IInternalProgressBar.Left
        {
            get { return base.Left; }
            set { base.Left = value; }
        }

        Size IInternalProgressBar.Size
        {
            get { return base.Size; }
            set { base.Size = value; }
        }

        bool IInternalProgressBar.Visible
        {
            get { return base.Visible; }
            set { base.Visible = value; }
        }

        bool IInternalProgressBar.IsDisposed
        {
            get { return base.IsDisposed; }
        }

        #endregion

        #region Member Variables

        bool _progressShowPercentage = true;
        bool _progressShowText;
        bool _progressShowValue;
        string _progressText = string.Empty;

        /// <summary>
        /// Fixed at construction and passed to the paint hook, where true turns off all custom text
        /// drawing.
        /// </summary>
        readonly bool _repeating;

        #endregion

        #region Constructor

        public InternalProgressBar(bool repeating)
        {
            _repeating = repeating;
        }

        #endregion

        #region Public Member Functions

        public bool IsMarquee
        {
            get { return Style == ProgressBarStyle.Marquee; }
        }

        /// <summary>
        /// Sets Style to Marquee, then sends PBM_SETMARQUEE with wParam 1 (true converted) and
        /// repeatRate as the lParam update interval in milliseconds, and ORs PBS_MARQUEE into the
        /// window style. Reading Handle creates the window if it does not exist yet.
        /// </summary>
        public void StartMarquee(int repeatRate)
        {
            Style = ProgressBarStyle.Marquee;                
            long style = NativeAPI.GetWindowLong(Handle.ToInt32(), NativeAPI.GWL_STYLE);                             
            NativeAPI.SendMessage(Handle, NativeAPI.PBM_SETMARQUEE, new System.IntPtr(System.Convert.ToInt16(true)), new System.IntPtr(repeatRate));
            NativeAPI.SetWindowLong(Handle, NativeAPI.GWL_STYLE, (int)style | NativeAPI.PBS_MARQUEE);
        }

        /// <summary>
        /// Acts only when the PBS_MARQUEE bit is set: it sends PBM_SETMARQUEE with wParam 0 and
        /// clears the bit. Style itself is left at Marquee, so IsMarquee still returns true
        /// afterwards.
        /// </summary>
        public void StopMarquee()
        {
            long style = NativeAPI.GetWindowLong(Handle.ToInt32(), NativeAPI.GWL_STYLE);                
            if ((style & NativeAPI.PBS_MARQUEE) == NativeAPI.PBS_MARQUEE)
            {                    
                NativeAPI.SendMessage(Handle, NativeAPI.PBM_SETMARQUEE, new System.IntPtr(System.Convert.ToInt32(false)), System.IntPtr.Zero);
                NativeAPI.SetWindowLong(Handle, NativeAPI.GWL_STYLE, (int)style & ~NativeAPI.PBS_MARQUEE);
            }
        }

        /// <summary>
        /// Out-of-range values are rejected with InvalidPropertyException before they reach Value.
        /// For example, with Minimum 0 and Maximum 50, setting 60 throws with "Value Cannot be
        /// greater than 50".
        /// </summary>
        public int CurrentValue
        {
            get { return Value; }
            set
            {
                if (value > Maximum)
                {
                    throw new InvalidPropertyException("Value Cannot be greater than " + Maximum);
                }

                if (value < Minimum)
                {
                    throw new InvalidPropertyException("Value Cannot be less than " + Minimum);
                }

                Value = value;
            }
        }

        /// <summary>
        /// Only negative values are rejected here; how the new value relates to Minimum and Value
        /// is left to the base Maximum setter.
        /// </summary>
        public int MaximumValue
        {
            get { return Maximum; }
            set
            {
                if (value < 0)
                {
                    throw new InvalidPropertyException("Maximum Value Cannot be less than 0");
                }
                Maximum = value;
            }
        }

        public int MinimumValue
        {
            get { return Minimum; }
            set
            {
                if (value < 0)
                {
                    throw new InvalidPropertyException("Minimum Value Cannot be less than 0");
                }
                Minimum = value;
            }
        }

        /// <summary>
        /// Each text option setter calls Refresh, so the next WM_PAINT redraws the text through the
        /// hook.
        /// </summary>
        public string ProgressText
        {
            get { return _progressText; }
            set { _progressText = value; Refresh(); }
        }

        public bool ShowString
        {
            get { return _progressShowText; }
            set { _progressShowText = value; Refresh(); }
        }

        public bool ShowValue
        {
            get { return _progressShowValue; }
            set { _progressShowValue = value; Refresh(); }
        }

        public bool ShowPercentage
        {
            get { return _progressShowPercentage; }
            set { _progressShowPercentage = value; Refresh(); }
        }

        #endregion

        #region Internal Member Functions

        /// <summary>
        /// Later flags overwrite earlier ones, so ShowString wins over ShowValue, which wins over
        /// ShowPercentage. When both ShowValue and ShowPercentage are true, percent holds the
        /// percentage but is shown without "%", for example "46" instead of "46%".
        /// </summary>
        internal string GetDisplayText()
        {
            double percent = 0;
            
            if (_progressShowPercentage || _progressShowValue)
            {                
                // Percentage is rounded, for example 37 of 80 becomes 46. A maximum of 0 shows
                // 0 percent.
                percent = (_progressShowPercentage) ? (MaximumValue == 0 ? 0 : System.Convert.ToInt32(CurrentValue / (MaximumValue / 100.0))) : CurrentValue;             
                
                // Only the percentage is capped at 100; a raw value is shown as it is.
                if (_progressShowPercentage && percent > 100)
                {                   
                    percent = 100;
                }                
            }
            
            // When no flag is set the text stays empty, so GetTextRect returns zero width and the
            // paint hook leaves everything to native painting.
            string text = string.Empty;
            
            if (_progressShowPercentage)
            {
                text = percent + "%";
            }
            if (_progressShowValue)
            {
                text = percent.ToString();
            }

            if (_progressShowText)
            {
                text = _progressText;
            }

            return text;
        }

        #endregion

        /// <summary>
        /// Hooking the window procedure needs a real handle, so it is attached only after the base
        /// creates one, and a recreated handle gets a new hook.
        /// </summary>
        protected override void OnHandleCreated(System.EventArgs e)
        {
            base.OnHandleCreated(e);
            new DDPSubclassProgressBar(this, _repeating);          
        }

        /// <summary>
        /// Hooks the bar's window procedure and draws the display text over the native painting on
        /// WM_PAINT.
        /// </summary>
        private class DDPSubclassProgressBar : NativeWindow
        {
            private readonly Font _font = new Font("Arial", 8.0f, FontStyle.Bold);
            private readonly InternalProgressBar _internalProgressBar;
            private readonly bool _marqueeMode;
            /// <summary>
            /// Starts in classic style and is switched off only when the registry reports an active
            /// theme.
            /// </summary>
            private readonly bool _classicStyle = true;

            private Bitmap _db_bitmap;

            public DDPSubclassProgressBar(InternalProgressBar progressBar, bool repeating)
            {
                _marqueeMode = repeating;
                _internalProgressBar = progressBar;                
                AssignHandle(_internalProgressBar.Handle);              

                // Reads ThemeActive under the current user's ThemeManager key. A missing key, or
                // any value other than "1", keeps the classic path.
                RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\ThemeManager");
                if (key == null)
                {
                    return;
                }
                
                string themeActive = (string)key.GetValue("ThemeActive");
                if ("1" == themeActive)
                {
                    _classicStyle = false;
                }
            }

            /// <summary>
            /// Messages other than WM_PAINT pass straight through, and so does painting in marquee
            /// mode or when there is no text; text is drawn only for a non-marquee bar.
            /// </summary>
            protected override void  WndProc(ref Message m)
            {
                if (m.Msg != NativeAPI.WM_PAINT)
                {
                    base.WndProc(ref m);
                    return;
                }

                if (_marqueeMode)
                {
                    base.WndProc(ref m);
                    return;
                }
                
                string displayText = _internalProgressBar.GetDisplayText();                
                RectangleF textRect = GetTextRect(displayText);
                // A measured width that rounds to 0, as for empty text, leaves painting to the
                // native control.
                if (System.Convert.ToInt32(textRect.Width) == 0)
                {
                    base.WndProc(ref m);
                    return;
                }
                
                // Themed path: native painting runs first and a white box is drawn over it. For
                // text 30.2 px wide on a 200 px client, width is min(198, ToInt32(31.1)+2 = 33) =
                // 33, placed at x = 200/2 - 33/2 = 84 (integer division) and y = 1.
                if (!_classicStyle)
                {                    
                    base.WndProc(ref m);
                    Size controlSize = _internalProgressBar.ClientSize;                    
                    int width = System.Math.Min(controlSize.Width - 2, System.Convert.ToInt32(textRect.Width + 0.9f) + 2);
                    int height = _internalProgressBar.ClientSize.Height;                    
                    if (_db_bitmap != null)
                    {
                        _db_bitmap.Dispose();
                    }
                    // The box is 2 px shorter than the client height so native edge rows stay
                    // visible above and below it.
                    _db_bitmap = new Bitmap(width, height - 2);                    
                    Graphics g = Graphics.FromImage(_db_bitmap);                    
                    g.FillRectangle(Brushes.White, 0, 1, width, height);                    
                    using (StringFormat format = new StringFormat(StringFormat.GenericDefault))
                    {
                        format.Alignment = format.LineAlignment = StringAlignment.Center;
                        format.Trimming = StringTrimming.EllipsisCharacter;
                        g.DrawString(displayText, _font, Brushes.Black, new RectangleF(0, 0, _db_bitmap.Width, _db_bitmap.Height), format);                        
                        using (Graphics controlGraphics = _internalProgressBar.CreateGraphics())
                        {
                            controlGraphics.DrawImage(_db_bitmap,
                                                      System.Convert.ToInt32(_internalProgressBar.Width/2 - _db_bitmap.Width/2),
                                                      1);
                        }
                    }
                    g.Dispose();
                    return;
                }

                // Classic path: the box uses the same width rule and the full client height,
                // centred horizontally, starting at y 1.
                Size stringSize = new Size(System.Convert.ToInt32(textRect.Width + 0.9f) + 2, _internalProgressBar.ClientRectangle.Height);                
                Rectangle controlRect = new Rectangle(System.Convert.ToInt32((_internalProgressBar.Width - stringSize.Width)/2), 1, stringSize.Width, stringSize.Height);

                // Validating this rectangle before base.WndProc removes it from the update region,
                // so native painting skips the text area and only the bitmap below fills it.
                NativeAPI.RECT rect = new NativeAPI.RECT();
                rect.Left = controlRect.Left;
                rect.Top = 1;
                rect.Right = controlRect.Right;
                rect.Bottom = _internalProgressBar.Height - 1 - 3;
                NativeAPI.ValidateRect(_internalProgressBar.Handle, ref rect);

                base.WndProc(ref m);
                
                if (_db_bitmap != null)
                {
                    _db_bitmap.Dispose();
                }
                _db_bitmap = new Bitmap(stringSize.Width, stringSize.Height);                
                
                using (Graphics graphics = _internalProgressBar.CreateGraphics())
                {
                    graphics.SetClip(controlRect, CombineMode.Union);

                    bool isFilled = false;
                    int filledWidth = -1;
                    // widthRatio is the share of the client width left of the box, and valueRatio
                    // is the fill fraction. On a 200 px client with a 40 px box, the box starts at
                    // x 80, so widthRatio is 0.4. A value of 60 out of 100 gives 0.6, which is
                    // past the box edge, so filledWidth = 120 - 80 = 40. With Maximum 0 the double
                    // division yields NaN, the comparison is false, and nothing counts as filled.
                    double widthRatio = (_internalProgressBar.ClientRectangle.Width - stringSize.Width)/2.0/_internalProgressBar.ClientRectangle.Width;
                    double valueRatio = (double) _internalProgressBar.Value/_internalProgressBar.Maximum;
                
                    if (valueRatio > widthRatio)
                    {
                        isFilled = true;
                        filledWidth = (int) (valueRatio*_internalProgressBar.ClientRectangle.Width - controlRect.X);
                    }

                    using (Graphics db_graphics = Graphics.FromImage(_db_bitmap))
                    {              
                        // The box background is filled in the Control colour first, leaving one
                        // row free at the top and the bottom.
                        Rectangle insideRect = new Rectangle(new Point(0, 1), new Size(stringSize.Width, stringSize.Height - 2));
                        db_graphics.FillRectangle(SystemBrushes.Control, insideRect);
                        
                        // The filled part gets the Highlight colour and HighlightText, clipped to
                        // its width. When the fill ends well before the box's right edge, the
                        // remainder is repainted in Control colours with ControlText, so the text
                        // changes colour at the fill edge.
                        if (isFilled)
                        {
                            Rectangle filledRect = new Rectangle(0, 1, filledWidth - 1, _db_bitmap.Height - 2);
                            db_graphics.SetClip(filledRect, CombineMode.Replace);
                            db_graphics.FillRectangle(SystemBrushes.Highlight, filledRect);
                            db_graphics.DrawString(displayText, _font, SystemBrushes.HighlightText, 0, 1);
                            
                            if (filledWidth < stringSize.Width - 1 - 3)
                            {
                                Rectangle      unFilledRect = new Rectangle(filledWidth - 1, 1, _db_bitmap.Width - filledWidth, _db_bitmap.Height - 2);
                                db_graphics.SetClip(unFilledRect, CombineMode.Replace);
                                db_graphics.FillRectangle(SystemBrushes.Control, unFilledRect);
                                db_graphics.DrawString(displayText, _font, SystemBrushes.ControlText, 0, 1);
                            }
                        }
                        else
                        {
                            db_graphics.DrawString(displayText, _font, SystemBrushes.ControlText, 0, 1);
                        }
                    }

                    // The finished bitmap is copied at the box's left edge and y 0; its own rows
                    // carry the 1 px offset.
                    graphics.DrawImage(_db_bitmap, controlRect.Left, 0);
                }
            }

            /// <summary>
            /// Measures the text with the bold 8 pt Arial font on the bar's own Graphics; null or
            /// empty text gives an empty rectangle.
            /// </summary>
            private RectangleF GetTextRect(string text)
            {
                if (string.IsNullOrEmpty(text))
                {
                    return new RectangleF(0, 0, 0, 0);
                }

                using (Graphics graphics = _internalProgressBar.CreateGraphics())
                {
                    SizeF size = graphics.MeasureString(text, _font);
                    return new RectangleF(new PointF(0, 0), size);
                }
            }
        }
    }
}
