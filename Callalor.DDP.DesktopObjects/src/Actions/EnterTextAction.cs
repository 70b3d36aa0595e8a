/*
 * Holds the state of a text-entry action: the entered value, its maximum length, its width and
 * whether it sizes itself. Each property setter stores the field, raises its matching change event
 * and then calls NotifyParent. The key events and TextEntered are raised only through the
 * protected On methods. CopyTo and the XML members clone and persist the four values, and they go
 * on to the base class after handling their own fields.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace Callalor.DDP.DesktopObjects.Actions
{
    /// <summary>
    /// An action that shows a text box in which the user enters a value. The platform raises the
    /// key events and TextEntered; Value holds the entered text.
    /// </summary>
    public class EnterTextAction : Action
    {
        #region Members
        /// <summary>
        /// Starts empty rather than null, so Value returns an empty string until it is set or read
        /// from XML.
        /// </summary>
        private string _value = string.Empty;
        private int _maxLength;
        private int _width;
        /// <summary>
        /// AutoSize defaults to true; MaxLength and Width default to zero.
        /// </summary>
        private bool _autoSize = true;
        private KeyEventHandler _keyDown;
        private KeyEventHandler _keyUp;
        private KeyPressEventHandler _keyPressed;
        private EventHandler _textEntered;
        private EventHandler _valueChanged;
        private EventHandler _maxLengthChanged;
        private EventHandler _widthChanged;
        private EventHandler _autoSizeChanged;
        #endregion

        #region constructor/destructor
        protected internal EnterTextAction()
        {
        }
        #endregion

        #region public properties
        /// <summary>
        /// Gets or sets the text in the text box.
        /// </summary>
        public string Value
        {
            get { return _value; }
            set
            {
                // No equality check: setting the same text again still raises ValueChanged and
                // notifies the parent.
                _value = value;
                OnValueChanged();
                NotifyParent(this);
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of characters that can be entered.
        /// </summary>
        public int MaxLength
        {
            get { return _maxLength; }
            set
            {
                // No range check: any int, including zero or a negative number, is stored and
                // passed on.
                _maxLength = value;
                OnMaxLengthChanged();
                NotifyParent(this);
            }
        }

        /// <summary>
        /// Gets or sets the width of the text box.
        /// </summary>
        public int Width
        {
            get { return _width; }
            set
            {
                // Stored without a range check, like MaxLength; the change event and parent
                // notification follow every assignment.
                _width = value;
                OnWidthChanged();
                NotifyParent(this);
            }
        }

        /// <summary>
        /// Gets or sets whether the text box sizes itself.
        /// </summary>
        public bool AutoSize
        {
            get { return _autoSize; }
            set
            {
                _autoSize = value;
                OnAutoSizeChanged();
                NotifyParent(this);
            }
        }
        #endregion

        #region Events
        public event KeyEventHandler KeyDown
        {
            add { _keyDown += value; }
            remove { _keyDown -= value; }
        }

        public event KeyEventHandler KeyUp
        {
            add { _keyUp += value; }
            remove { _keyUp -= value; }
        }

        public event KeyPressEventHandler KeyPressed
        {
            add { _keyPressed += value; }
            remove { _keyPressed -= value; }
        }

        /// <summary>
        /// Occurs when the user has finished entering the text.
        /// </summary>
        public event EventHandler TextEntered
        {
            add { _textEntered += value; }
            remove { _textEntered -= value; }
        }

        public event EventHandler ValueChanged
        {
            add { _valueChanged += value; }
            remove { _valueChanged -= value; }
        }

        public event EventHandler MaxLengthChanged
        {
            add { _maxLengthChanged += value; }
            remove { _maxLengthChanged -= value; }
        }

        public event EventHandler WidthChanged
        {
            add { _widthChanged += value; }
            remove { _widthChanged -= value; }
        }

        public event EventHandler AutoSizeChanged
        {
            add { _autoSizeChanged += value; }
            remove { _autoSizeChanged -= value; }
        }
        #endregion

        #region protected methods
        /// <summary>
        /// Virtual, so a derived action can react to a change of Value before the parent is
        /// notified. The setter calls this method first and NotifyParent after it.
        /// </summary>
        protected virtual void OnValueChanged()
        {
            if (_valueChanged != null)
            {
                _valueChanged(this, EventArgs.Empty);
            }
        }

        protected virtual void OnMaxLengthChanged()
        {
            if (_maxLengthChanged != null)
            {
                _maxLengthChanged(this, EventArgs.Empty);
            }
        }

        protected virtual void OnWidthChanged()
        {
            if (_widthChanged != null)
            {
                _widthChanged(this, EventArgs.Empty);
            }
        }

        protected virtual void OnAutoSizeChanged()
        {
            if (_autoSizeChanged != null)
            {
                _autoSizeChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Unlike the property change methods this one is not virtual. The handler gets the
        /// original KeyEventArgs, so whatever it sets on them is visible to the code that raised
        /// the event.
        /// </summary>
        protected void OnKeyDown(KeyEventArgs args)
        {
            if (_keyDown != null)
            {
                _keyDown(this, args);
            }
        }

        protected void OnKeyUp(KeyEventArgs args)
        {
            if (_keyUp != null)
            {
                _keyUp(this, args);
            }
        }

        protected void OnKeyPressed(KeyPressEventArgs args)
        {
            if (_keyPressed != null)
            {
                _keyPressed(this, args);
            }
        }

        protected void OnTextEntered()
        {
            if (_textEntered != null)
            {
                _textEntered(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Copying
        protected internal override void CopyTo(DesktopObject destination)
        {
            // The fields are written directly, not through the setters, so copying raises no
            // change events and no parent notification on the destination. The cast throws if the
            // destination is not an EnterTextAction.
            EnterTextAction enterTextAction = (EnterTextAction)destination;
            enterTextAction._value = _value;
            enterTextAction._maxLength = _maxLength;
            enterTextAction._width = _width;
            enterTextAction._autoSize = _autoSize;
            base.CopyTo(destination);
        }
        #endregion

        #region serialization
        protected internal override void Deserialize(XmlReader reader)
        {
            // Each read passes the current value as its default, so a missing attribute keeps what
            // the object already holds. These calls go through the setters, so every attribute
            // read raises its change event and notifies the parent, in the order MaxLength, Value,
            // AutoSize, Width.
            MaxLength = _xmlHelper.ReadIntegerAttribute("MaxLength", reader, MaxLength);
            Value = _xmlHelper.ReadStringAttribute("Value", reader, Value);
            AutoSize = _xmlHelper.ReadBooleanAttribute("AutoSize", reader, AutoSize);
            Width = _xmlHelper.ReadIntegerAttribute("Width", reader, Width);
            base.Deserialize(reader);
        }

        protected internal override void WriteProperties(XmlWriter xmlWriter)
        {
            // MaxLength and Width are written with int.ToString(), and AutoSize goes through the
            // helper's boolean writer.
            _xmlHelper.WriteAttribute("MaxLength", xmlWriter, MaxLength.ToString());
            _xmlHelper.WriteAttribute("Value", xmlWriter, Value);
            _xmlHelper.WriteBooleanAttribute("AutoSize", xmlWriter, AutoSize);
            _xmlHelper.WriteAttribute("Width", xmlWriter, Width.ToString());
            base.WriteProperties(xmlWriter);
        }

        /// <summary>
        /// The element name written and read for this action in XML.
        /// </summary>
        protected internal override string GetXmlElement()
        {
            return "EnterTextAction";
        }
        #endregion
    }
}
