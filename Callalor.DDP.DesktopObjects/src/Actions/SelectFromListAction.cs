/*
 * Holds the state of a list-selection action (selected index and value, sizing, maximum length,
 * drop-down style and a child list of resource strings) and reports each change as an event. Each
 * public property setter stores its value, raises the matching changed event through a virtual
 * On... method, then calls NotifyParent. The protected Set... setters do the same but invoke the
 * delegate directly. CopyTo clones the plain fields onto another instance. Deserialize and
 * WriteProperties move the same nine properties to and from XML attributes in one fixed order,
 * then hand over to the base Action. Key and text events are raised in this class only through the
 * protected On... methods.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using Callalor.DDP.DesktopObjects.Factory;
using Callalor.DDP.DesktopObjects.Resources;

namespace Callalor.DDP.DesktopObjects.Actions
{
    #region class definition

    public class SelectFromListAction : Action
    {
        #region Members

        /// <summary>
        /// Starts at -1, before any index is set. CopyTo and the XML round trip carry it over as
        /// is, so an unset index is saved as the text "-1".
        /// </summary>
        private int _selectedIndex = -1;

        /// <summary>
        /// Starts as the empty string rather than null. Deserialize falls back to this when the
        /// Value attribute is missing.
        /// </summary>
        private string _selectedValue = string.Empty;

        private bool _alwaysShowCaption;

        /// <summary>
        /// Defaults differ between the two auto-size flags: AutoSize starts true, while the
        /// drop-down auto-size flag starts false as the default bool.
        /// </summary>
        private bool _autoSize = true;

        /// <summary>
        /// Backing delegates for the explicit event accessors. Each stays null until a handler is
        /// added, which is why every raise below checks for null first.
        /// </summary>
        private KeyEventHandler _keyDown;

        private KeyEventHandler _keyUp;

        private KeyPressEventHandler _keyPressed;

        private DropDownListStyle _dropDownListStyle;

        /// <summary>
        /// Readonly and created once in the constructor, so the list object itself never changes;
        /// only its contents can.
        /// </summary>
        private readonly ResourceStringList _listItems;

        private int _maxLength;

        private EventHandler _textChanged;

        private EventHandler _valueChanged;

        private EventHandler _autoSizeChanged;

        /// <summary>
        /// Starts at 1, whereas Width starts at 0.
        /// </summary>
        private int _dropDownWidth = 1;

        /// <summary>
        /// Lacks the underscore prefix of its siblings. CopyTo, DropDownAutoSize and
        /// SetDropDownAutoSize all use this exact name.
        /// </summary>
        private bool dropDownAutoSize;

        private EventHandler _dropDownAutoSizeChanged;

        private EventHandler _maxLengthChanged;

        private EventHandler _widthChanged;

        private EventHandler _dropDownWidthChanged;

        private int _width;

        private EventHandler _dropDownListStyleChanged;

        private EventHandler _selectedIndexChanged;

        private EventHandler _alwaysShowCaptionChanged;

        #endregion

        #region constructor/destructor

        /// <summary>
        /// Builds the child list through DesktopObjectFactory rather than with new, names it and
        /// parents it to this action, then sets the drop-down style. Fields are set directly here,
        /// so no changed events or parent notifications fire during construction.
        /// </summary>
        protected internal SelectFromListAction()
        {
            _listItems = (ResourceStringList)DesktopObjectFactory.CreateInstance(typeof(ResourceStringList));
            _listItems.Name = "SubItemsList";
            _listItems.SetParent(this);
            // Sets DropDownList as the starting style. Without this line the field would hold the
            // enum's default value.
            _dropDownListStyle = DropDownListStyle.DropDownList;
        }
        #endregion

        #region public properties

        /// <summary>
        /// Like the other public setters, this has no equality check: assigning the current value
        /// again still raises SelectedIndexChanged and calls NotifyParent. There is no range check
        /// either, so any int is stored, including one past the end of ListItems.
        /// </summary>
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                _selectedIndex = value;
                // The event fires before NotifyParent, so handlers run first and already see the
                // new value stored.
                OnSelectedIndexChanged();
                NotifyParent(this);
            }
        }

        /// <summary>
        /// Stored separately from SelectedIndex; setting one does not update the other.
        /// </summary>
        public string Value
        {
            get { return _selectedValue; }
            set
            {
                // Null is stored as given, and WriteProperties later passes that null on to the
                // XML helper.
                _selectedValue = value;
                OnValueChanged();
                NotifyParent(this);
            }
        }

        public DropDownListStyle DropDownListStyle
        {
            get { return _dropDownListStyle; }
            set
            {
                _dropDownListStyle = value;
                OnDropDownListStyleChanged();
                NotifyParent(this);
            }
        }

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

        public bool DropDownAutoSize
        {
            get { return dropDownAutoSize; }
            set
            {
                dropDownAutoSize = value;
                OnDropDownAutoSizeChanged();
                NotifyParent(this);
            }
        }

        public int Width
        {
            get { return _width; }
            set
            {
                _width = value;
                OnWidthChanged();
                NotifyParent(this);
            }
        }

        public int DropDownWidth
        {
            get { return _dropDownWidth; }
            set
            {
                _dropDownWidth = value;
                OnDropDownWidthChanged();
                NotifyParent(this);
            }
        }

        public int MaxLength
        {
            get { return _maxLength; }
            set
            {
                _maxLength = value;
                OnMaxLengthChanged();
                NotifyParent(this);
            }
        }

        /// <summary>
        /// Get-only: callers edit the items through the returned list but cannot replace it.
        /// </summary>
        public ResourceStringList ListItems
        {
            get { return _listItems; }
        }

        /// <summary>
        /// Unlike the other change-notifying properties, this one has no protected Set...
        /// counterpart.
        /// </summary>
        public bool AlwaysShowCaption
        {
            get { return _alwaysShowCaption; }
            set
            {
                _alwaysShowCaption = value;
                OnAlwaysShowCaptionChanged();
                NotifyParent(this);
            }
        }

        #endregion

        #region Events

        public event KeyEventHandler KeyDown
        {
            add
            {
                _keyDown += value;
            }
            remove
            {
                _keyDown -= value;
            }
        }

        public event KeyEventHandler KeyUp
        {
            add
            {
                _keyUp += value;
            }
            remove
            {
                _keyUp -= value;
            }
        }

        public event KeyPressEventHandler KeyPressed
        {
            add
            {
                _keyPressed += value;
            }
            remove
            {
                _keyPressed -= value;
            }
        }

        /// <summary>
        /// Separate from ValueChanged; in this class only OnTextChanged raises it.
        /// </summary>
        public event EventHandler TextChanged
        {
            add
            {
                _textChanged += value;
            }
            remove
            {
                _textChanged -= value;
            }
        }

        public event EventHandler ValueChanged
        {
            add
            {
                _valueChanged += value;
            }
            remove
            {
                _valueChanged -= value;
            }
        }

        public event EventHandler AutoSizeChanged
        {
            add
            {
                _autoSizeChanged += value;
            }
            remove
            {
                _autoSizeChanged -= value;
            }
        }

        public event EventHandler DropDownAutoSizeChanged
        {
            add
            {
                _dropDownAutoSizeChanged += value;
            }
            remove
            {
                _dropDownAutoSizeChanged -= value;
            }
        }

        public event EventHandler MaxLengthChanged
        {
            add
            {
                _maxLengthChanged += value;
            }
            remove
            {
                _maxLengthChanged -= value;
            }
        }

        public event EventHandler WidthChanged
        {
            add
            {
                _widthChanged += value;
            }
            remove
            {
                _widthChanged -= value;
            }
        }

        public event EventHandler DropDownWidthChanged
        {
            add
            {
                _dropDownWidthChanged += value;
            }
            remove
            {
                _dropDownWidthChanged -= value;
            }
        }

        public event EventHandler DropDownListStyleChanged
        {
            add
            {
                _dropDownListStyleChanged += value;
            }
            remove
            {
                _dropDownListStyleChanged -= value;
            }
        }

        public event EventHandler SelectedIndexChanged
        {
            add
            {
                _selectedIndexChanged += value;
            }
            remove
            {
                _selectedIndexChanged -= value;
            }
        }

        public event EventHandler AlwaysShowCaptionChanged
        {
            add { _alwaysShowCaptionChanged += value; }
            remove { _alwaysShowCaptionChanged -= value; }
        }
        #endregion

        #region Protected Properties

        /// <summary>
        /// Write-only twin of Width for subclasses. It stores the value and invokes the delegate
        /// directly rather than through the virtual OnWidthChanged, then calls NotifyParent. An
        /// override of OnWidthChanged therefore does not run on this path, and the same holds for
        /// the other Set... properties below.
        /// </summary>
        protected int SetWidth
        {
            set
            {
                _width = value;
                if (_widthChanged != null)
                {
                    _widthChanged(this, EventArgs.Empty);
                }
                NotifyParent(this);
            }
        }

        protected int SetDropDownWidth
        {
            set
            {
                _dropDownWidth = value;
                if (_dropDownWidthChanged != null)
                {
                    _dropDownWidthChanged(this, EventArgs.Empty);
                }
                NotifyParent(this);
            }
        }

        protected string SetValue
        {
            set
            {
                _selectedValue = value;
                if (_valueChanged != null)
                {
                    _valueChanged(this, EventArgs.Empty);
                }
                NotifyParent(this);
            }
        }

        protected int SetSelectedIndex
        {
            set
            {
                _selectedIndex = value;
                if (_selectedIndexChanged != null)
                {
                    _selectedIndexChanged(this, EventArgs.Empty);
                }
                NotifyParent(this);
            }
        }

        /// <summary>
        /// Internal rather than protected, so other types in the assembly can also set MaxLength
        /// through this path.
        /// </summary>
        internal int SetMaxLength
        {
            set
            {
                _maxLength = value;
                if (_maxLengthChanged != null)
                {
                    _maxLengthChanged(this, EventArgs.Empty);
                }
                NotifyParent(this);
            }
        }

        protected bool SetAutoSize
        {
            set
            {
                _autoSize = value;
                if (_autoSizeChanged != null)
                {
                    _autoSizeChanged(this, EventArgs.Empty);
                }
                NotifyParent(this);
            }
        }

        protected bool SetDropDownAutoSize
        {
            set
            {
                dropDownAutoSize = value;
                if (_dropDownAutoSizeChanged != null)
                {
                    _dropDownAutoSizeChanged(this, EventArgs.Empty);
                }
                NotifyParent(this);
            }
        }

        protected DropDownListStyle SetDropDownListStyle
        {
            set
            {
                _dropDownListStyle = value;
                if (_dropDownListStyleChanged != null)
                {
                    _dropDownListStyleChanged(this, EventArgs.Empty);
                }
                NotifyParent(this);
            }
        }

        #endregion

        #region protected methods

        /// <summary>
        /// Virtual so subclasses can react to a change; an override that skips the base call stops
        /// the event from reaching subscribers. Called from the public MaxLength setter, not from
        /// SetMaxLength.
        /// </summary>
        protected virtual void OnMaxLengthChanged()
        {
            if (_maxLengthChanged != null)
            {
                _maxLengthChanged(this, EventArgs.Empty);
            }
        }

        protected virtual void OnValueChanged()
        {
            if (_valueChanged != null)
            {
                _valueChanged(this, EventArgs.Empty);
            }
        }

        protected virtual void OnDropDownWidthChanged()
        {
            if (_dropDownWidthChanged != null)
            {
                _dropDownWidthChanged(this, EventArgs.Empty);
            }
        }

        protected virtual void OnWidthChanged()
        {
            if (_widthChanged != null)
            {
                _widthChanged(this, EventArgs.Empty);
            }
        }

        protected virtual void OnSelectedIndexChanged()
        {
            if (_selectedIndexChanged != null)
            {
                _selectedIndexChanged(this, EventArgs.Empty);
            }
        }

        protected virtual void OnAlwaysShowCaptionChanged()
        {
            if (_alwaysShowCaptionChanged != null)
            {
                _alwaysShowCaptionChanged(this, EventArgs.Empty);
            }
        }

        protected virtual void OnAutoSizeChanged()
        {
            if (_autoSizeChanged != null)
            {
                _autoSizeChanged(this, EventArgs.Empty);
            }
        }

        protected virtual void OnDropDownAutoSizeChanged()
        {
            if (_dropDownAutoSizeChanged != null)
            {
                _dropDownAutoSizeChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Not virtual, unlike the changed-event raisers. Passes the caller's KeyEventArgs straight
        /// through, so handlers can set Handled or SuppressKeyPress for the caller to inspect
        /// afterwards.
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

        /// <summary>
        /// Raises TextChanged with empty args; nothing else in this class invokes TextChanged.
        /// </summary>
        protected void OnTextChanged()
        {
            if (_textChanged != null)
            {
                _textChanged(this, EventArgs.Empty);
            }
        }

        protected virtual void OnDropDownListStyleChanged()
        {
            if (_dropDownListStyleChanged != null)
            {
                _dropDownListStyleChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Copying

        /// <summary>
        /// Casts destination to this type, so passing any other DesktopObject throws
        /// InvalidCastException. Fields are written directly, so the destination raises no changed
        /// events and does not notify its parent. Event subscribers and the item list are not
        /// copied here, and base.CopyTo runs last for the inherited state.
        /// </summary>
        protected internal override void CopyTo(DesktopObject destination)
        {
            SelectFromListAction selectFromListAction = (SelectFromListAction)destination;
            selectFromListAction._selectedValue = _selectedValue;
            selectFromListAction._maxLength = _maxLength;
            selectFromListAction._autoSize = _autoSize;
            selectFromListAction._alwaysShowCaption = _alwaysShowCaption;
            selectFromListAction.dropDownAutoSize = dropDownAutoSize;
            selectFromListAction._dropDownListStyle = _dropDownListStyle;
            selectFromListAction._width = _width;
            selectFromListAction._dropDownWidth = _dropDownWidth;
            selectFromListAction._selectedIndex = _selectedIndex;
            base.CopyTo(destination);
        }

        #endregion

        #region serialization

        /// <summary>
        /// Each read passes the property's current value as the fallback, so a missing attribute
        /// leaves that property as it was. Because the public setters are used, each of the nine
        /// properties raises its changed event and calls NotifyParent, even when the value does not
        /// change.
        /// </summary>
        protected internal override void Deserialize(XmlReader reader)
        {
            MaxLength = _xmlHelper.ReadIntegerAttribute("MaxLength", reader, MaxLength);
            Value = _xmlHelper.ReadStringAttribute("Value", reader, Value);
            AutoSize = _xmlHelper.ReadBooleanAttribute("AutoSize", reader, AutoSize);
            AlwaysShowCaption = _xmlHelper.ReadBooleanAttribute("AlwaysShowCaption", reader, AlwaysShowCaption);
            Width = _xmlHelper.ReadIntegerAttribute("Width", reader, Width);
            DropDownWidth = _xmlHelper.ReadIntegerAttribute("DropDownWidth", reader, DropDownWidth);
            DropDownAutoSize = _xmlHelper.ReadBooleanAttribute("DropDownAutoSize", reader, DropDownAutoSize);
            DropDownListStyle = _xmlHelper.ReadDropDownListStyle("DropDownListStyle", reader, DropDownListStyle);
            // Read after Value, so a SelectedIndexChanged handler that reads Value already sees
            // the loaded text.
            SelectedIndex = _xmlHelper.ReadIntegerAttribute("SelectedIndex", reader, SelectedIndex);
            // The base class reads its own state only after this class's attributes have been
            // applied.
            base.Deserialize(reader);
        }

        /// <summary>
        /// Writes the same attribute names that Deserialize reads, in the same order. Integers go
        /// out as text through ToString(), so a SelectedIndex of -1 becomes "-1". Booleans and the
        /// style go through dedicated helper methods.
        /// </summary>
        protected internal override void WriteProperties(XmlWriter xmlWriter)
        {
            _xmlHelper.WriteAttribute("MaxLength", xmlWriter, MaxLength.ToString());
            _xmlHelper.WriteAttribute("Value", xmlWriter, Value);
            _xmlHelper.WriteBooleanAttribute("AutoSize", xmlWriter, AutoSize);
            _xmlHelper.WriteBooleanAttribute("AlwaysShowCaption", xmlWriter, AlwaysShowCaption);
            _xmlHelper.WriteAttribute("Width", xmlWriter, Width.ToString());
            _xmlHelper.WriteAttribute("DropDownWidth", xmlWriter, DropDownWidth.ToString());
            _xmlHelper.WriteBooleanAttribute("DropDownAutoSize", xmlWriter, DropDownAutoSize);
            _xmlHelper.WriteDropDownListStyleAttribute("DropDownListStyle", xmlWriter, DropDownListStyle);
            _xmlHelper.WriteAttribute("SelectedIndex", xmlWriter, SelectedIndex.ToString());
            base.WriteProperties(xmlWriter);
        }

        /// <summary>
        /// Returns the fixed element name for this object; Deserialize and WriteProperties handle
        /// only its attributes.
        /// </summary>
        protected internal override string GetXmlElement()
        {
            return "SelectFromListAction";
        }

        #endregion
    }

    #endregion
}
