using System.Windows.Forms;
using System.Xml;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.XmlDoc;
using Action = Callalor.DDP.DesktopObjects.Actions.Action;

namespace Callalor.DDP.DesktopFoundationLayer.KeyStrokeManager
{
    /// <summary>
    /// The keys of one registered desktop object: the keys it brings (default) and the keys
    /// in force (active), which the user may have changed and which are persisted by id.
    /// </summary>
    public abstract class DFLKeyStrokeInfo
    {
        /// <summary>The manager that holds this info.</summary>
        protected readonly DFLKeyStrokeManager _keyStrokeManager;

        private DesktopObject _desktopObject;
        private string _id = string.Empty;
        private Keys _defaultKeys = Keys.None;
        private Keys _persistedKeys = Keys.None;
        private bool _hasPersistedKeys;

        protected DFLKeyStrokeInfo(DFLKeyStrokeManager keyStrokeManager)
        {
            _keyStrokeManager = keyStrokeManager;
        }

        /// <summary>Gets the registered desktop object; null once it is released.</summary>
        public DesktopObject DesktopObject
        {
            get { return _desktopObject; }
        }

        /// <summary>Gets the id: the pool GUID followed by the access path of the object.</summary>
        public string Id
        {
            get { return _id; }
        }

        /// <summary>Gets the keystroke of the registered object, if it has one.</summary>
        public abstract KeyStroke KeyStroke { get; }

        /// <summary>Gets the keys the object was registered with.</summary>
        public Keys DefaultKeys
        {
            get { return _defaultKeys; }
        }

        /// <summary>Gets the keys in force.</summary>
        public Keys ActiveKeys
        {
            get
            {
                KeyStroke keyStroke = KeyStroke;
                if (keyStroke != null)
                {
                    return keyStroke.Key;
                }
                return _hasPersistedKeys ? _persistedKeys : Keys.None;
            }
        }

        /// <summary>
        /// Attaches the desktop object; keys persisted for its id are put in force.
        /// </summary>
        public void SetDesktopObject(DesktopObject desktopObject)
        {
            _desktopObject = desktopObject;
            _id = _keyStrokeManager.GetID(desktopObject);
            KeyStroke keyStroke = KeyStroke;
            _defaultKeys = keyStroke != null ? keyStroke.Key : Keys.None;

            DFLKeyStrokeInfo other = _keyStrokeManager.FindKeyStrokeInfoDefaultKeys(_defaultKeys, this);
            if (other != null)
            {
                _keyStrokeManager.LogDuplicateDefaultWarning(desktopObject, other.DesktopObject, _defaultKeys);
            }

            if (_hasPersistedKeys && keyStroke != null && keyStroke.Key != _persistedKeys)
            {
                keyStroke.Key = _persistedKeys;
            }
        }

        /// <summary>
        /// Detaches the desktop object; its keys stay, for saving and a later registration.
        /// </summary>
        public void ReleaseDesktopObject()
        {
            KeyStroke keyStroke = KeyStroke;
            if (keyStroke != null)
            {
                _persistedKeys = keyStroke.Key;
                _hasPersistedKeys = true;
            }
            _desktopObject = null;
        }

        /// <summary>
        /// Puts the default keys in force again.
        /// </summary>
        public void ResetKeyStrokeToDefaultState()
        {
            _hasPersistedKeys = false;
            _persistedKeys = Keys.None;
            KeyStroke keyStroke = KeyStroke;
            if (keyStroke != null && keyStroke.Key != _defaultKeys)
            {
                keyStroke.Key = _defaultKeys;
            }
        }

        /// <summary>
        /// Runs what the keys stand for.
        /// </summary>
        /// <returns>1 if the key is to be filtered, else 0.</returns>
        public abstract int Fire();

        /// <summary>
        /// Writes the id and the keys in force.
        /// </summary>
        public void GetXml(XmlWriter writer)
        {
            writer.WriteStartElement("KeyStroke");
            writer.WriteAttributeString("Id", _id);
            writer.WriteAttributeString("Keys", ((int)ActiveKeys).ToString(System.Globalization.CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the id and the keys written by <see cref="GetXml"/>.
        /// </summary>
        public void SetXml(Xml xml)
        {
            _id = xml.GetAttrValue("Id") ?? string.Empty;
            int keys;
            if (int.TryParse(xml.GetAttrValue("Keys"), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out keys))
            {
                _persistedKeys = (Keys)keys;
                _hasPersistedKeys = true;
            }
        }

        /// <summary>
        /// Tells whether the keystroke of the object asks for the key to be filtered.
        /// </summary>
        protected int FilterResult()
        {
            KeyStroke keyStroke = KeyStroke;
            return (keyStroke != null && keyStroke.FilterKeyStroke) ? 1 : 0;
        }
    }

    /// <summary>
    /// The keys of an action: firing clicks the action.
    /// </summary>
    public class DFLKeyStrokeInfoAction : DFLKeyStrokeInfo
    {
        public DFLKeyStrokeInfoAction(DFLKeyStrokeManager keyStrokeManager) : base(keyStrokeManager)
        {
        }

        /// <summary>Gets the registered action.</summary>
        public Action Action
        {
            get { return DesktopObject as Action; }
        }

        public override KeyStroke KeyStroke
        {
            get
            {
                KeyStrokedAction action = DesktopObject as KeyStrokedAction;
                return action != null ? action.Key : null;
            }
        }

        public override int Fire()
        {
            CommandAction commandAction = DesktopObject as CommandAction;
            if (commandAction != null)
            {
                commandAction.DoClick();
            }
            ToggleStateAction toggleStateAction = DesktopObject as ToggleStateAction;
            if (toggleStateAction != null)
            {
                toggleStateAction.SetCurrentState(!toggleStateAction.CurrentState);
            }
            return FilterResult();
        }
    }

    /// <summary>
    /// The keys of a window: firing shows and activates the window.
    /// </summary>
    public class DFLKeyStrokeInfoWindow : DFLKeyStrokeInfo
    {
        public DFLKeyStrokeInfoWindow(DFLKeyStrokeManager keyStrokeManager) : base(keyStrokeManager)
        {
        }

        public override KeyStroke KeyStroke
        {
            get { return null; }
        }

        public override int Fire()
        {
            ToolWindow toolWindow = DesktopObject as ToolWindow;
            if (toolWindow != null)
            {
                toolWindow.Activate();
                return 1;
            }
            return 0;
        }
    }
}
