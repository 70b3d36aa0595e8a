/*
 * Implements an option page where the user edits frame settings (ask on close, restore layout,
 * menu bar visible) and layout settings (tooltips, shortcut keys in tooltips, popup animation) and
 * can trigger layout resets. Both groups are stored as XML strings in the persistence service
 * under separate GUID keys. LoadData reads them into the controls. SaveData reads the stored XML
 * again, overwrites its nodes from the controls and writes it back. ResetToDefaults fills the
 * controls from a default key or from an embedded XML resource. Control change events pass each
 * new value to the base class through CheckChangedValue, and every settings method returns early
 * when the persistence service is missing.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.Xml;
using System.IO;
using System.Resources;
using Callalor.DDP.Constants;
using Callalor.DDP.FoundationObjects.Services;
// service interfaces
using Callalor.DDP.DesktopServices.DesktopObjectPoolManager;
using Callalor.DDP.OptionDialogService;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.DesktopServices.DesktopLayoutManager;
using Callalor.DDP.DesktopServices.PersistenceManager;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopObjects.Resources;

namespace Callalor.DDP.FrameProperties
{
	/// <summary>
	/// Summary description for FrameProperties.
	/// </summary>
	public class FrameProperties : OptionPageBase
	{
		#region Private Classvariables
		/// <summary>
		/// Persistence key of the stored frame settings. defaultPersistGuid is the fallback key
		/// read when nothing is stored here, and it is also the only source used when resetting
		/// frame settings to defaults.
		/// </summary>
		protected const String persistGuid = "0D0157BF-69A0-472f-96DA-6767299AF878";
		/// <summary>
		/// Persistence key of the layout settings. LoadLayoutSettings fills it from the embedded
		/// default XML the first time it finds the key empty.
		/// </summary>
		private const String persistGuidLayoutSettings = "A2338A1A-720B-4ebc-BF1A-DFD4F2F2A818";
		protected const String defaultPersistGuid = "44317D74-92ED-4c40-9962-AE31203722B6";
		private System.ComponentModel.Container components = null;
		#endregion

		#region Protected ClassVariables
		/// <summary>
		/// Stays null when the service is not registered. Every load, save and reset method then
		/// returns without touching the controls.
		/// </summary>
		protected IPersistenceManager persistenceManager = null;
		protected IDesktopFrameManager desktopFrameManager = null;
		protected AssemblyResourceDescription resourceDescription = null;
		/// <summary>
		/// Holds the frame settings XML parsed last. It is set to null at the start of each load,
		/// reset and save, and stays null when nothing is stored.
		/// </summary>
		protected XmlDocument settingsDoc = null;
		protected XmlDocument layoutSettingsDoc = null;
		#endregion

		#region private ClassVariables
		/// <summary>
		/// Set once the matching reset button has run. LoadData clears both flags, so each reset
		/// runs at most once per load of the page.
		/// </summary>
		private bool _windowsLayoutRestored;
		private bool _menusAndToolbarsLayoutRestored;
		private readonly DesktopObjectPool _desktopObjectPool;
		#endregion

		#region private UIControls
		protected System.Windows.Forms.CheckBox restoreLayout;
		protected System.Windows.Forms.CheckBox askOnClose;
		protected System.Windows.Forms.CheckBox menuBarVisible;
		protected System.Windows.Forms.CheckBox showToolTips;
		protected System.Windows.Forms.CheckBox showShortcuts;
		protected System.Windows.Forms.Button btnResetMenusAndToolbars;
		protected System.Windows.Forms.Button btnResetToolWindows;
		protected System.Windows.Forms.GroupBox groupShutdown;
		protected System.Windows.Forms.GroupBox groupLayout;
		protected System.Windows.Forms.GroupBox groupMenusTolbars;
		protected System.Windows.Forms.GroupBox groupResetLayout;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox cboAnimation;
		private System.Windows.Forms.Label showToolTipsAlways;
		#endregion

		#region Constructors and Destructor
		/// <summary>
		/// TranslateForProduct must run after InitializeComponent, because it overwrites a text
		/// that the designer code has just applied.
		/// </summary>
		public FrameProperties()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// for the special OPD and ENG solution...
			TranslateForProduct();

			// get the frame manager to load saved information
			persistenceManager = ServiceManager.GetInstance().QueryService(PersistenceManagerService.GUID) as IPersistenceManager;
			desktopFrameManager = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as IDesktopFrameManager;

			// Create a desktoppool for resources from this plugin
			_desktopObjectPool = DesktopObjectPool.NewDesktopObjectPool();
			// A new GUID for each page instance gives every pool created here a distinct identity.
			_desktopObjectPool.GUID = System.Guid.NewGuid().ToString();
			resourceDescription = _desktopObjectPool.NewAssemblyResourceDescription();
			resourceDescription.Assembly = "DDP.FrameProperties"; // the name of this assembly
			resourceDescription.BaseName = "Callalor.DDP.FrameProperties.FramePropertiesResources";
			_desktopObjectPool.ResourceDescriptions.Add(resourceDescription);

			IDesktopObjectPoolManager desktopObjectPoolManager = ServiceManager.GetInstance().QueryService(DesktopObjectPoolManagerService.GUID) as IDesktopObjectPoolManager;
			// If the pool manager service is missing, the pool is still built but never
			// registered.
			if (desktopObjectPoolManager != null)
			{
				desktopObjectPoolManager.CreateDesktopObjectPool(_desktopObjectPool);
			}

			// register for the events
			askOnClose.CheckedChanged += new EventHandler(AskOnCloseCheckedChangedEventHandler);
			restoreLayout.CheckedChanged += new EventHandler(RestoreLayoutCheckedChangedEventHandler);
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Frame values come from the stored default key and layout values from the embedded
		/// resource. Only the controls change; nothing is written until SaveData runs.
		/// </summary>
		protected override void ResetToDefaults()
		{
			ResetFramePropertiesToDefaults();
			ResetLayoutPropertiesToDefaults();
		}
		protected override void LoadData()
		{
			// Clearing the flags re-arms both reset buttons for this load of the page.
			_windowsLayoutRestored = false;
			_menusAndToolbarsLayoutRestored = false;
			bool resetEnabled = false;
			IDesktopLayoutManager layoutManager = ServiceManager.GetInstance().QueryService(DesktopLayoutManagerService.GUID) as IDesktopLayoutManager;
			if (layoutManager != null)
			{
				// The reset buttons are enabled only when the layout manager exists and its
				// EnableCustomizing is true; otherwise both stay disabled.
				resetEnabled = layoutManager.EnableCustomizing;
			}
			btnResetMenusAndToolbars.Enabled = resetEnabled;
			btnResetToolWindows.Enabled = resetEnabled;
			LoadFrameSettings();
			LoadLayoutSettings();
		}

		protected override void SaveData()
		{
			SaveFrameSettings();
			SaveLayoutSettings();
		}
		#endregion

		#region Protected methods
		protected override void DoLanguageChange()
		{
			TranslateUI();
		}
		#region Clean up any resources being used.
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		// load the layout options
		protected virtual void LoadFrameSettings()
		{
			settingsDoc = null;

			if (persistenceManager == null) return;

			// An empty result counts as nothing stored, and the default key is tried next. If that
			// is empty too, the method returns and the controls keep their current values.
			string infos = persistenceManager.RestoreXMLInfo(persistGuid);
			
			// try to get default settings if we have nothing
			// ex. if changed in preview release and there are no new settings
			if (infos == String.Empty) infos = persistenceManager.RestoreXMLInfo(defaultPersistGuid);
			
			if (infos == String.Empty) return;

			settingsDoc = new XmlDocument();
			// Clearing XmlResolver stops LoadXml from fetching external DTDs or entities
			// referenced by the stored text.
			settingsDoc.XmlResolver = null;
			settingsDoc.LoadXml(infos);

			XmlNode askOnCloseNode = settingsDoc.SelectSingleNode("OptionsSettings/AskOnClose");
			XmlNode restoreLayoutNode = settingsDoc.SelectSingleNode("OptionsSettings/RestoreLayout");
            XmlNode menubarVisibleNode = settingsDoc.SelectSingleNode("OptionsSettings/MenubarVisible");
			
			//write to dialog
            if (restoreLayoutNode != null)
			    restoreLayout.Checked = (restoreLayoutNode.InnerText == "1");

            // A box is checked only by the exact text "1". "0", "true" or any other text clears
            // it, and a missing node leaves the box as it was.
            if (askOnCloseNode != null)
			    askOnClose.Checked = (askOnCloseNode.InnerText == "1");

            if (menubarVisibleNode != null)
                menuBarVisible.Checked = (menubarVisibleNode.InnerText == "1");

        }

		protected virtual void LoadLayoutSettings()
		{
			if (persistenceManager == null) return;

			XmlDocument settings = new XmlDocument();
			settings.XmlResolver = null;

			bool hardcoded = false;
            // When nothing is stored, the values come from the embedded resource and are written
            // back at the end, so later loads read the persisted copy instead.
            string infos = persistenceManager.RestoreXMLInfo(persistGuidLayoutSettings);
            if (infos == String.Empty)
            {
                hardcoded = true;

                // use hardcoded default values, e.g.for migrasitions and initial application/user start
                Assembly thisAssembly = Assembly.GetExecutingAssembly();
                // If the resource is absent, the method returns and the controls keep their
                // current values.
                Stream resStream = thisAssembly.GetManifestResourceStream("Callalor.DDP.FrameProperties.LayoutControlDefaultSettings.xml"); if (resStream == null) return;

                settings.Load(resStream);
            }
            else
                settings.LoadXml(infos);

            //ToolTips
			XmlNode xmlNode = settings.SelectSingleNode("OptionsSettings/ShowToolTips");
			// bool.Parse accepts "True" or "False" in any case, the form that SaveLayoutSettings
			// writes. Any other text throws FormatException.
			this.showToolTips.Checked = bool.Parse(xmlNode.InnerText);
			xmlNode = settings.SelectSingleNode("OptionsSettings/ShowShortCutKeysInToolTips");
			this.showShortcuts.Checked = bool.Parse(xmlNode.InnerText);

            //animation
			xmlNode = settings.SelectSingleNode("OptionsSettings/PopupAnimation");
			SetAnimationIndex(xmlNode.InnerText);

            if (hardcoded)
                persistenceManager.SaveXMLInfo(persistGuidLayoutSettings, settings.InnerXml);
		}

		/// <summary>
		/// Unlike LoadLayoutSettings, this always reads the embedded defaults and ignores what is
		/// stored. It persists nothing, so SaveData later writes whatever the controls then show.
		/// </summary>
		protected void ResetLayoutPropertiesToDefaults()
		{
			if(persistenceManager == null) return;

            Assembly thisAssembly = Assembly.GetExecutingAssembly();

            layoutSettingsDoc = new XmlDocument();
            Stream resStream = thisAssembly.GetManifestResourceStream("Callalor.DDP.FrameProperties.LayoutControlDefaultSettings.xml");
            if (resStream == null) return;

            layoutSettingsDoc.Load(resStream);

			//ToolTips
            XmlNode xmlNode = layoutSettingsDoc.SelectSingleNode("OptionsSettings/ShowToolTips");
			this.showToolTips.Checked = bool.Parse(xmlNode.InnerText);
			xmlNode = layoutSettingsDoc.SelectSingleNode("OptionsSettings/ShowShortCutKeysInToolTips");
			this.showShortcuts.Checked = bool.Parse(xmlNode.InnerText);

            //animation
			xmlNode = layoutSettingsDoc.SelectSingleNode("OptionsSettings/PopupAnimation");
			SetAnimationIndex(xmlNode.InnerText);
		}

		/// <summary>
		/// Reads only the default key. If that key is empty, settingsDoc stays null and the
		/// controls keep their current values.
		/// </summary>
		protected virtual void ResetFramePropertiesToDefaults()
		{
			settingsDoc = null;

			if(persistenceManager==null) return;

			string infos = persistenceManager.RestoreXMLInfo(defaultPersistGuid);

			if(infos==String.Empty) return;

			settingsDoc = new XmlDocument();
			settingsDoc.XmlResolver = null;
			settingsDoc.LoadXml(infos);

			XmlNode askOnCloseNode = settingsDoc.SelectSingleNode("OptionsSettings/AskOnClose");
			XmlNode restoreLayoutNode = settingsDoc.SelectSingleNode("OptionsSettings/RestoreLayout");
            XmlNode menubarVisibleNode = settingsDoc.SelectSingleNode("OptionsSettings/MenubarVisible");
			
            //write to dialog
			if (restoreLayoutNode!=null)
				restoreLayout.Checked = (restoreLayoutNode.InnerText=="1");

            if (askOnCloseNode != null)
            askOnClose.Checked = (askOnCloseNode.InnerText == "1");

            if (menubarVisibleNode != null)
                menuBarVisible.Checked = (menubarVisibleNode.InnerText == "1");
        }

		/// <summary>
		/// Updates the stored frame XML node by node instead of building new XML, so other nodes in
		/// it are kept. If nothing is stored under persistGuid, nothing is saved and the original
		/// values are not recorded.
		/// </summary>
		protected virtual void SaveFrameSettings()
		{
			settingsDoc = null;

			if (persistenceManager == null) return;

			string infos = persistenceManager.RestoreXMLInfo(persistGuid);

			if(infos==String.Empty) return;

			settingsDoc = new XmlDocument();
			settingsDoc.XmlResolver = null;
			settingsDoc.LoadXml(infos);
			
			// AskOnClose is written directly, while the RestoreLayout and MenubarVisible elements
			// are created first when they are missing.
			XmlNode xmlNode = settingsDoc.SelectSingleNode("OptionsSettings");
			
            xmlNode.SelectSingleNode("AskOnClose").InnerText = (askOnClose.Checked)? "1":"0";
			
			XmlNode restoreLayoutNode = xmlNode.SelectSingleNode("RestoreLayout");
			if(restoreLayoutNode==null)
				xmlNode.AppendChild(xmlNode.OwnerDocument.CreateElement("RestoreLayout"));

			xmlNode.SelectSingleNode("RestoreLayout").InnerText = (restoreLayout.Checked)? "1":"0";

            // The variable is reused here for the MenubarVisible lookup.
            restoreLayoutNode = xmlNode.SelectSingleNode("MenubarVisible");
            if (restoreLayoutNode == null)
                xmlNode.AppendChild(xmlNode.OwnerDocument.CreateElement("MenubarVisible"));

            xmlNode.SelectSingleNode("MenubarVisible").InnerText = (menuBarVisible.Checked) ? "1" : "0";

            // Values are written as "1" or "0", the form LoadFrameSettings compares against.
            persistenceManager.SaveXMLInfo(persistGuid, settingsDoc.InnerXml);

			// Recorded only after SaveXMLInfo, so an early return above leaves the previously
			// recorded values in place.
			SaveOriginalValue(askOnClose.Name, askOnClose.Checked);	
			SaveOriginalValue(restoreLayout.Name, restoreLayout.Checked);
            SaveOriginalValue(menuBarVisible.Name, menuBarVisible.Checked);
		}

		/// <summary>
		/// Like SaveFrameSettings, this needs stored XML to update. LoadLayoutSettings writes that
		/// XML when it finds the key empty.
		/// </summary>
		protected virtual void SaveLayoutSettings()
		{
			layoutSettingsDoc = null;
			if (persistenceManager == null) return;
			string infos = persistenceManager.RestoreXMLInfo(persistGuidLayoutSettings);
			if(infos == String.Empty) return;

			layoutSettingsDoc = new XmlDocument();
			layoutSettingsDoc.XmlResolver = null;
			layoutSettingsDoc.LoadXml(infos);

			//ToolTips
            XmlNode xmlNode = layoutSettingsDoc.SelectSingleNode("OptionsSettings/ShowToolTips");
			// bool.ToString gives "True" or "False", unlike the "1" and "0" used for the frame
			// settings.
			xmlNode.InnerText = (this.showToolTips.Checked).ToString();
			xmlNode = layoutSettingsDoc.SelectSingleNode("OptionsSettings/ShowShortCutKeysInToolTips");
			xmlNode.InnerText = (this.showShortcuts.Checked).ToString();

            //animation
			xmlNode = layoutSettingsDoc.SelectSingleNode("OptionsSettings/PopupAnimation");
			xmlNode.InnerText = GetSelectedAnimationStyle();

			persistenceManager.SaveXMLInfo(persistGuidLayoutSettings,layoutSettingsDoc.InnerXml);
			// This is the only Flush call on the page. SaveData runs it after SaveFrameSettings,
			// and an early return above skips it.
			persistenceManager.Flush();
	
			SaveOriginalValue(showToolTips.Name, showToolTips.Checked);	
			SaveOriginalValue(showShortcuts.Name, showShortcuts.Checked);
			SaveOriginalValue(cboAnimation.Name, GetSelectedAnimationStyle());
		}

		/// <summary>
		/// The index order must match the six resource items added to cboAnimation in
		/// InitializeComponent and the names in SetAnimationIndex. Index 4 gives "Fade", while -1
		/// (no selection) or any index above 5 gives "SystemDefault".
		/// </summary>
		private string GetSelectedAnimationStyle()
		{
			switch(cboAnimation.SelectedIndex) 
			{
				case 0: return "None";
				case 1: return "SystemDefault";
				case 2: return "Unfold";
				case 3: return "Slide";
				case 4: return "Fade";
				case 5: return "Random";
				default: return "SystemDefault";
			}
		}

		/// <summary>
		/// Does the reverse of GetSelectedAnimationStyle. The match is case-sensitive, so unknown
		/// or differently cased text selects index 1; for example, "fade" gives SystemDefault.
		/// </summary>
		private void SetAnimationIndex(string animationString) 
		{
			switch(animationString)
			{
				case "None" : cboAnimation.SelectedIndex = 0; break;
				case "SystemDefault": cboAnimation.SelectedIndex = 1; break;
				case "Unfold": cboAnimation.SelectedIndex = 2; break;
				case "Slide": cboAnimation.SelectedIndex = 3; break;
				case "Fade": cboAnimation.SelectedIndex = 4; break;
				case "Random": cboAnimation.SelectedIndex = 5; break;
				default: cboAnimation.SelectedIndex = 1; break;
			}
		}

		// for the OPD and ENG specialized products
		// modify some translated texts
		protected virtual void TranslateForProduct()
		{
			// The label's resource text, not the checkbox's own, is put on showToolTips.
			// DoLanguageChange calls TranslateUI, which reapplies the showToolTips resources and
			// does not repeat this step.
			ResourceManager resManager = new ResourceManager(typeof(FrameProperties));
			
			SuspendLayout();

			// The checkbox takes the label's "showToolTipsAlways.Text" resource.
			showToolTips.Text = resManager.GetString("showToolTipsAlways.Text");

			ResumeLayout(false);
		}

		protected virtual void TranslateUI()
		{
			// Reapplies the localized resources to each control. Layout is suspended on the four
			// group boxes and the page, so they lay out once at the end instead of after every
			// change.
			System.ComponentModel.ComponentResourceManager optionDialogResMan = new System.ComponentModel.ComponentResourceManager(typeof(FrameProperties));
			this.groupShutdown.SuspendLayout();
			this.groupLayout.SuspendLayout();
			this.groupMenusTolbars.SuspendLayout();
			this.groupResetLayout.SuspendLayout();

			this.SuspendLayout();
			// 
			// restoreLayout
			// 
			optionDialogResMan.ApplyResources(this.restoreLayout, "restoreLayout");
			// 
			// askOnClose
			// 
			optionDialogResMan.ApplyResources(this.askOnClose, "askOnClose");
			// 
			// menuBarVisible
			// 
			optionDialogResMan.ApplyResources(this.menuBarVisible, "menuBarVisible");
			// 
			// showToolTips
			// 
			optionDialogResMan.ApplyResources(this.showToolTips, "showToolTips");
			// 
			// showShortcuts
			// 
			optionDialogResMan.ApplyResources(this.showShortcuts, "showShortcuts");
			// 
			// btnResetMenusAndToolbars
			// 
			optionDialogResMan.ApplyResources(this.btnResetMenusAndToolbars, "btnResetMenusAndToolbars");
			// 
			// btnResetToolWindows
			// 
			optionDialogResMan.ApplyResources(this.btnResetToolWindows, "btnResetToolWindows");
			// 
			// groupShutdown
			// 
			optionDialogResMan.ApplyResources(this.groupShutdown, "groupShutdown");
			// 
			// groupLayout
			// 
			optionDialogResMan.ApplyResources(this.groupLayout, "groupLayout");
			// 
			// groupMenusTolbars
			// 
			optionDialogResMan.ApplyResources(this.groupMenusTolbars, "groupMenusTolbars");
			// 
			// showToolTipsAlways
			// 
			optionDialogResMan.ApplyResources(this.showToolTipsAlways, "showToolTipsAlways");
			// 
			// cboAnimation
			// 
			optionDialogResMan.ApplyResources(this.cboAnimation, "cboAnimation");
			// 
			// label1
			// 
			optionDialogResMan.ApplyResources(this.label1, "label1");	
			// 
			// groupResetLayout
			// 
			optionDialogResMan.ApplyResources(this.groupResetLayout, "groupResetLayout");
			// 
			// FrameProperties
			// 
			optionDialogResMan.ApplyResources(this, "$this");			
			// Passing false resumes layout without forcing the pending layout pass at once, and
			// Refresh then repaints the page.
			this.groupShutdown.ResumeLayout(false);
			this.groupLayout.ResumeLayout(false);
			this.groupMenusTolbars.ResumeLayout(false);
			this.groupResetLayout.ResumeLayout(false);
			this.ResumeLayout(false);
			this.Refresh();
		}
		#endregion

		#region private methods
		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager optionDialogResMan = new System.ComponentModel.ComponentResourceManager(typeof(FrameProperties));
			this.restoreLayout = new System.Windows.Forms.CheckBox();
			this.askOnClose = new System.Windows.Forms.CheckBox();
			this.menuBarVisible = new System.Windows.Forms.CheckBox();
			this.showToolTips = new System.Windows.Forms.CheckBox();
			this.showShortcuts = new System.Windows.Forms.CheckBox();
			this.btnResetMenusAndToolbars = new System.Windows.Forms.Button();
			this.btnResetToolWindows = new System.Windows.Forms.Button();
			this.groupShutdown = new System.Windows.Forms.GroupBox();
			this.groupLayout = new System.Windows.Forms.GroupBox();
			this.groupMenusTolbars = new System.Windows.Forms.GroupBox();
			this.showToolTipsAlways = new System.Windows.Forms.Label();
			this.cboAnimation = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.groupResetLayout = new System.Windows.Forms.GroupBox();
			this.groupShutdown.SuspendLayout();
			this.groupLayout.SuspendLayout();
			this.groupMenusTolbars.SuspendLayout();
			this.groupResetLayout.SuspendLayout();
			this.SuspendLayout();
			// 
			// restoreLayout
			// 
			optionDialogResMan.ApplyResources(this.restoreLayout, "restoreLayout");
			this.restoreLayout.AutoEllipsis = true;
			this.restoreLayout.Name = "restoreLayout";
			this.restoreLayout.CheckedChanged += new System.EventHandler(this.RestoreLayoutCheckedChangedEventHandler);
			// 
			// askOnClose
			// 
			optionDialogResMan.ApplyResources(this.askOnClose, "askOnClose");
			this.askOnClose.AutoEllipsis = true;
			this.askOnClose.Name = "askOnClose";
			this.askOnClose.CheckedChanged += new System.EventHandler(this.AskOnCloseCheckedChangedEventHandler);
			// 
			// menuBarVisible
			// 
			optionDialogResMan.ApplyResources(this.menuBarVisible, "menuBarVisible");
			this.menuBarVisible.AutoEllipsis = true;
			this.menuBarVisible.Name = "menuBarVisible";
			this.menuBarVisible.CheckedChanged += new EventHandler(this.MenuBarVisibleCheckedChangedHandler);
			// 
			// showToolTips
			// 
			optionDialogResMan.ApplyResources(this.showToolTips, "showToolTips");
			this.showToolTips.AutoEllipsis = true;
			this.showToolTips.Name = "showToolTips";
			this.showToolTips.CheckedChanged += new EventHandler(this.ShowTooltipsCheckedChangedHandler);
			// 
			// showShortcuts
			// 
			optionDialogResMan.ApplyResources(this.showShortcuts, "showShortcuts");
			this.showShortcuts.AutoEllipsis = true;
			this.showShortcuts.Name = "showShortcuts";
			this.showShortcuts.CheckedChanged += new EventHandler(this.ShowKeyboardShortcustCheckedChangedHandler);
			// 
			// btnResetMenusAndToolbars
			// 
			optionDialogResMan.ApplyResources(this.btnResetMenusAndToolbars, "btnResetMenusAndToolbars");
			this.btnResetMenusAndToolbars.Name = "btnResetMenusAndToolbars";
			this.btnResetMenusAndToolbars.Click += new EventHandler(this.btnResetMenusAndToolbars_Click);
			// 
			// btnResetToolWindows
			// 
			optionDialogResMan.ApplyResources(this.btnResetToolWindows, "btnResetToolWindows");
			this.btnResetToolWindows.Name = "btnResetToolWindows";
			this.btnResetToolWindows.Click += new System.EventHandler(this.btnResetToolWindows_Click);
			// 
			// groupShutdown
			// 
			optionDialogResMan.ApplyResources(this.groupShutdown, "groupShutdown");
			this.groupShutdown.Controls.Add(this.askOnClose);
			this.groupShutdown.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupShutdown.Name = "groupShutdown";
			this.groupShutdown.TabStop = false;
			// 
			// groupLayout
			// 
			optionDialogResMan.ApplyResources(this.groupLayout, "groupLayout");
			this.groupLayout.Controls.Add(this.restoreLayout);
			this.groupLayout.Controls.Add(this.menuBarVisible);
			this.groupLayout.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupLayout.Name = "groupLayout";
			this.groupLayout.TabStop = false;
			// 
			// groupMenusTolbars
			// 
			optionDialogResMan.ApplyResources(this.groupMenusTolbars, "groupMenusTolbars");
			this.groupMenusTolbars.Controls.Add(this.showToolTipsAlways);
			this.groupMenusTolbars.Controls.Add(this.cboAnimation);
			this.groupMenusTolbars.Controls.Add(this.label1);
			this.groupMenusTolbars.Controls.Add(this.showToolTips);
			this.groupMenusTolbars.Controls.Add(this.showShortcuts);
			this.groupMenusTolbars.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupMenusTolbars.Name = "groupMenusTolbars";
			this.groupMenusTolbars.TabStop = false;
			// 
			// showToolTipsAlways
			// 
			optionDialogResMan.ApplyResources(this.showToolTipsAlways, "showToolTipsAlways");
			this.showToolTipsAlways.Name = "showToolTipsAlways";
			// 
			// cboAnimation
			// 
			this.cboAnimation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			optionDialogResMan.ApplyResources(this.cboAnimation, "cboAnimation");
			this.cboAnimation.Items.AddRange(new object[] {
                                                              optionDialogResMan.GetString("cboAnimation.Items"),
                                                              optionDialogResMan.GetString("cboAnimation.Items1"),
                                                              optionDialogResMan.GetString("cboAnimation.Items2"),
                                                              optionDialogResMan.GetString("cboAnimation.Items3"),
                                                              optionDialogResMan.GetString("cboAnimation.Items4"),
                                                              optionDialogResMan.GetString("cboAnimation.Items5")});
			this.cboAnimation.Name = "cboAnimation";
			this.cboAnimation.SelectedIndexChanged += new EventHandler(this.cboAnimation_SelectedIndexChanged);
			// 
			// label1
			// 
			optionDialogResMan.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// groupResetLayout
			// 
			optionDialogResMan.ApplyResources(this.groupResetLayout, "groupResetLayout");
			this.groupResetLayout.Controls.Add(this.btnResetMenusAndToolbars);
			this.groupResetLayout.Controls.Add(this.btnResetToolWindows);
			this.groupResetLayout.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupResetLayout.Name = "groupResetLayout";
			this.groupResetLayout.TabStop = false;
			// 
			// FrameProperties
			// 
			this.Controls.Add(this.groupResetLayout);
			this.Controls.Add(this.groupMenusTolbars);
			this.Controls.Add(this.groupLayout);
			this.Controls.Add(this.groupShutdown);
			this.MinimumSize = new System.Drawing.Size(200, 100);
			this.Name = "FrameProperties";
			optionDialogResMan.ApplyResources(this, "$this");
			this.groupShutdown.ResumeLayout(false);
			this.groupLayout.ResumeLayout(false);
			this.groupMenusTolbars.ResumeLayout(false);
			this.groupResetLayout.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Eventhandler for the updated contol state in the dialog
		/// <summary>
		/// Each handler passes the control's name and current value to the base class. The same
		/// name is the key that SaveOriginalValue receives after a save.
		/// </summary>
		private void AskOnCloseCheckedChangedEventHandler(object sender, EventArgs args)
		{
			CheckChangedValue(askOnClose.Name, askOnClose.Checked);	
		}

		private void RestoreLayoutCheckedChangedEventHandler(object sender, EventArgs args)
		{
			CheckChangedValue(restoreLayout.Name, restoreLayout.Checked);	
		}

		private void MenuBarVisibleCheckedChangedHandler(object sender, EventArgs e)
		{
			CheckChangedValue(menuBarVisible.Name, menuBarVisible.Checked);	
        }

		private void ShowTooltipsCheckedChangedHandler(object sender, EventArgs e)
		{
			CheckChangedValue(showToolTips.Name, showToolTips.Checked);
		}

		private void ShowKeyboardShortcustCheckedChangedHandler(object sender, EventArgs e)
		{
			CheckChangedValue(showShortcuts.Name, showShortcuts.Checked);
		}

		/// <summary>
		/// Runs the menu and toolbar reset at most once until LoadData clears the flag. The flag is
		/// set even when the layout manager is missing and nothing was reset.
		/// </summary>
		private void btnResetMenusAndToolbars_Click(object sender, EventArgs e)
		{
			if(!_menusAndToolbarsLayoutRestored)
			{
				IDesktopLayoutManager desktopLayoutManager = ServiceManager.GetInstance().QueryService(DesktopLayoutManagerService.GUID) as IDesktopLayoutManager;
				if (desktopLayoutManager != null)
				{
					desktopLayoutManager.ResetMenuAndToolbarLayout();
				}
				_menusAndToolbarsLayoutRestored = true;
			}
		}

		/// <summary>
		/// Same once-per-load rule as the menu reset, guarded by its own flag, so each button is
		/// independent of the other.
		/// </summary>
		private void btnResetToolWindows_Click(object sender, EventArgs e)
		{
			if(!_windowsLayoutRestored)
			{
				IDesktopLayoutManager layoutManager = ServiceManager.GetInstance().QueryService(DesktopLayoutManagerService.GUID) as IDesktopLayoutManager;
				if (layoutManager != null)
				{
					layoutManager.ResetToolWindowLayout();
				}
				_windowsLayoutRestored = true;
			}
		}

		/// <summary>
		/// Reports the animation as its style name rather than its index, the same form that
		/// SaveLayoutSettings records.
		/// </summary>
		private void cboAnimation_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			CheckChangedValue(cboAnimation.Name, GetSelectedAnimationStyle());
		}
		#endregion
		#endregion
	}
}
