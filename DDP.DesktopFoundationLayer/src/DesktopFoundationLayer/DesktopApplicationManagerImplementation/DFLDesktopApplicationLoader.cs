/*
 * Turns an assembly name and type name, read from an application-info XML element or passed
 * directly, into a live application object and then initializes it. LoadFromApplicationInfo or
 * Create calls LoadApplication, which resolves the type and hands it to CreateType. CreateType
 * refuses a second running instance unless MultipleInstancesAttribute allows it, and otherwise
 * instantiates the type. InitializeApplication then raises the loader events and calls
 * CreateActions and Create. The startup arguments, active state reference and created object live
 * in fields shared by these steps, so loading must come before initialization, and timings go to
 * PerformanceManager when it is initialized.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.IO;
using System.Xml.XPath;
using Callalor.DDP.BaseUtils;
using Callalor.DDP.DesktopFoundationLayer.Exceptions;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.DesktopServices.DesktopApplication;
using Callalor.DDP.DesktopServices.DesktopApplicationManager;
using Callalor.DDP.FoundationObjects.Performance;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.XmlDoc;

namespace Callalor.DDP.DesktopFoundationLayer.DesktopApplicationManagerImplementation
{
	/// <summary>
	/// Manages the loading/creating of an IDesktopApplication
	/// </summary>
	public class DFLDesktopApplicationLoader
	{
		#region private members...
		/// <summary>
		/// Stored and returned through ApplicationStateInfo only; nothing here reads it.
		/// </summary>
		private XmlElement	_applicationStateInfo = null;
		
		/// <summary>
		/// Set by the constructor, by the first child of the application-info element, or by
		/// Create, and later passed to the application as XmlConfiguredInfo.
		/// </summary>
		private string	_applicationStartUpArguments = string.Empty;
		private string	_activeStateReference = string.Empty;
		/// <summary>
		/// Stays null until CreateType succeeds; IsLoaded tests it.
		/// </summary>
		private object	_application = null;
		/// <summary>
		/// Created lazily, and only when the duplicate-instance warning is shown.
		/// </summary>
		protected ResourceManager _langResMan = null;
		private string	_assemblyName = null;
		private string	_typeName = null;
		/// <summary>
		/// Only SetDelayedLoad changes this, and no loading step here reads it.
		/// </summary>
		private bool	_delayedLoad = false;
		#endregion
    
		#region construction...
		public DFLDesktopApplicationLoader()
		{
		}
		
		/// <summary>
		/// Prepares Loader to create an application after data from an application info have been read
		/// </summary>
		/// <param name="assemblyName">after the loader knows the assembly and type </param>
		/// <param name="typeName"></param>
		/// <param name="startUpArguments"></param>
		public DFLDesktopApplicationLoader(string assemblyName, string typeName, string startUpArguments)
		{
			_typeName = typeName;
			_assemblyName = assemblyName;
			_applicationStartUpArguments = startUpArguments;
		}
		#endregion

		#region public events...
        /// <summary>
        /// Raised by InitializeApplication, and only for IDesktopApplication2 objects, after
        /// CreateActions.
        /// </summary>
        public event LoaderActionsCreatedDelegate ActionsCreated;
        /// <summary>
        /// Raised before any other initialization step, with the new object as argument.
        /// </summary>
        public event LoaderDesktopApplicationInitializingDelegate DesktopApplicationInitializing;
        #endregion
		
		#region public methods...s
		public void InitializeFromApplicationInfo()
		{
			// Does nothing when no object exists, for example after loading with loadAssembly
			// false or after a refused duplicate.
			if (_application == null)
			{
				return;
			}
            InitializeApplication();
		}
		public string AssemblyName
		{
			get
			{
				return _assemblyName;
			}
		}
		public string TypeName
		{
			get
			{
				return _typeName;
			}
		}
		internal void SetDelayedLoad(bool delayed)
		{
			_delayedLoad = delayed;
		}
		public bool DelayedLoad
		{
			get
			{
				return _delayedLoad;
			}
		}
		public void LoadFromApplicationInfo(Xml applicationInfo, bool loadAssembly)
		{
			_assemblyName = applicationInfo.GetAttrValue(Attributes.Assembly);
			_typeName = applicationInfo.GetAttrValue(Attributes.Type);

			// The two names are already stored when this throws.
			if (_assemblyName == string.Empty || _typeName == string.Empty)
			{
				throw new ApplicationLoadException("The assembly attribute or the type attribute are missing.");
			}

			//1. get startupinformation for .net application
			if (applicationInfo.NumChildren > 0)
			{
				// Only the first child's XML becomes the startup arguments. Further children are
				// ignored, and with no children the earlier value stays.
				_applicationStartUpArguments = applicationInfo.FirstChild().GetXml();
			}
			// With false, only the names and arguments are recorded and no object is created.
			if (loadAssembly)
			{
				LoadApplication(_assemblyName, _typeName);
			}
		}
		public void LoadFromApplicationInfo(Xml applicationInfo)
		{
			LoadFromApplicationInfo(applicationInfo, true);
		}
		public void DestroyApplication()
		{
			IDesktopApplication desktopApplication = _application as IDesktopApplication;
			// Objects that are not IDesktopApplication are skipped. _application is not cleared,
			// so IsLoaded stays true afterwards.
			if (desktopApplication == null)
			{
				return;
			}

			long timeStamp = 0;
			if (PerformanceManager.IsInitialized)
			{
				timeStamp = PerformanceManager.GetInstance().Start("DFLDesktopApplicationCollection", "DestroyApplication", this._application.GetType().ToString(), "");
			}
            DFLDesktopApplicationDestroyInfo desktopApplicationDestroyInfo = new DFLDesktopApplicationDestroyInfo();
            
            desktopApplication.Destroy(desktopApplicationDestroyInfo);
			if (PerformanceManager.IsInitialized)
			{
				PerformanceManager.GetInstance().Stop(timeStamp);
			}
		}
		#endregion
		#region private methods....
		/// <summary>
		/// Depth-first search below the navigator's node for the first element whose local name
		/// equals the section name, returning its namespace URI, or null when none is found. On a
		/// miss, each level moves back to its parent, so the navigator ends where it started; on a
		/// hit it stays on the match. For &lt;a&gt;&lt;b/&gt;&lt;c xmlns="u"/&gt;&lt;/a&gt;
		/// searched from a for "c", it returns "u". Any exception is wrapped in
		/// XMLValidationException.
		/// </summary>
		public static string RecursiveWalk(XPathNavigator nav, string startupArgumentsSectionNodeName)
		{
			try
			{
				if (nav.MoveToFirstChild())
				{
					do
					{
						if (nav.LocalName == startupArgumentsSectionNodeName)
						{
							return nav.NamespaceURI;
						}
						string found = RecursiveWalk(nav, startupArgumentsSectionNodeName);
						if (found != null)
						{
							return found;
						}
					} while(nav.MoveToNext());
					nav.MoveToParent();
				}
				return null;
			}
			catch (Exception ex)
			{
				throw new XMLValidationException(ex);
			}

		} 
		#endregion
        public void Create(string assemblyName, string typeName, string createInfo, string activeStateReference)
        {
            // Both values are set before loading so that InitializeApplication puts them into the
            // create info. If the type is refused as a duplicate, no object exists and
            // initialization does nothing.
            _applicationStartUpArguments = createInfo;
            _activeStateReference = activeStateReference;
            LoadApplication(assemblyName, typeName);
            InitializeApplication();
        }

		#region public properties....
		public XmlElement ApplicationStateInfo
		{
			get
			{
				return _applicationStateInfo;
			}
			set {_applicationStateInfo = value;}
		}

		public string ApplicationStartUpArguments
		{
			get
			{
				return _applicationStartUpArguments;
			}
		}
		public object Application
		{
			get
			{
				return _application;
			}
		}
		public bool IsLoaded
		{
			get
			{
				return (_application != null);
			}
		}
		#endregion

		#region public methods...
		public void LoadApplication(Assembly assembly, string typeName)
		{
			// Assembly.GetType returns null for an unknown name, so the check below turns that
			// into an exception.
			Type type = assembly.GetType(typeName);
			if (type == null)
			{
				throw new ApplicationLoadException("The specified type is not available.\nAssemblyName=" + assembly.FullName + " typeName=" + typeName);
			}
			CreateType(assembly, type);
		}

		private void CreateType(Assembly assembly, Type type)
		{
			#region allowMultipleInstances determination

			var allowMultipleInstances = false;
			// Inherited attributes are ignored, and only the first MultipleInstancesAttribute
			// found is read.
			var attributes = type.GetCustomAttributes(typeof(MultipleInstancesAttribute), false);
			if (attributes != null && attributes.Length > 0)
			{
				var attribute = (MultipleInstancesAttribute)attributes[0];
				if (attribute.Allow)
				{
					allowMultipleInstances = true;
				}
			}
			#endregion


			if (!allowMultipleInstances)
			{
				// Without the application manager service, the duplicate check is skipped and
				// creation proceeds.
				var appManager = ServiceManager.GetInstance().QueryService(DesktopApplicationManagerService.GUID) as IDesktopApplicationManager;
				// The running check uses the full name of the type passed in.
				if (appManager != null && appManager.IsApplicationRunning(assembly.GetName().Name, type.FullName))
				{
					if (_langResMan == null)
					{
						_langResMan = new ResourceManager("Callalor.DDP.DesktopFoundationLayer.DesktopFoundationLayerResources", Assembly.GetExecutingAssembly());
					}
					String message = _langResMan.GetString("AlreadyLoaded") + "\n\n" + _langResMan.GetString("Assembly") + ": " + assembly.GetName().Name + "\n" + _langResMan.GetString("Type") + ": " + type.Name;
					// The user is warned and the method returns without throwing, leaving
					// _application unchanged, so callers must check IsLoaded.
					MessageBox.Show(message, GetMessageBoxTitle(), MessageBoxButtons.OK, MessageBoxIcon.Warning);

					return;
				}
			}

			try
			{
				// Requires a public parameterless constructor. Any failure, including one thrown
				// by the constructor itself, resets _application and is rethrown as
				// ApplicationLoadException.
				_application = Activator.CreateInstance(type);
			}
			catch (Exception ex)
			{
				_application = null;
				throw new ApplicationLoadException("Could not create the object.\nAssemblyName=" + this._assemblyName + " typeName=" + this._typeName, ex);
			}
		}
		public void LoadApplication(string assemblyName, string typeName)
		{
			long timeStamp = 0;
			if (PerformanceManager.IsInitialized)
			{
				timeStamp = PerformanceManager.GetInstance().Start("EngineeringDesktop", "LoadApplication", "Instantiate", typeName);
			}

			// Null or empty names return silently with nothing created.
			if (string.IsNullOrEmpty(assemblyName) || string.IsNullOrEmpty(typeName))
			{
				return;
			}

			Assembly assembly;
			Type type;
			// Load failures are wrapped, while an unknown type yields null from GetType and is
			// rejected separately below.
			try
			{ 
				// Load the assembly
				assembly = Assembly.Load(assemblyName);
				type = assembly.GetType(typeName);
			}
			catch (Exception ex)
			{
				throw new ApplicationLoadException("Could not load the specified assembly, or the specified type is not available.\nAssemblyName=" + assemblyName + " typeName=" + typeName, ex);
			}
			if (type == null)
			{
				throw new ApplicationLoadException("Could not load the specified assembly, or the specified type is not available.\nAssemblyName=" + assemblyName + " typeName=" + typeName);
			}
			CreateType(assembly, type);


			if (PerformanceManager.IsInitialized)
			{
				PerformanceManager.GetInstance().Stop(timeStamp);
			}
		}
		#endregion
		private static string GetMessageBoxTitle()
		{
			string workspaceName = string.Empty;
			// The title falls back to empty when no frame manager service is registered.
			IDesktopFrameManager desktopFrameManager = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as IDesktopFrameManager;
			if (desktopFrameManager != null)
			{
				workspaceName = desktopFrameManager.MessageBoxTitle;
			}
			return workspaceName;
		}
		private void InitializeApplication()
		{
			if (_application == null)
			{
				return;
			}
			
			long timeStamp = 0;
			if (PerformanceManager.IsInitialized)
			{
				timeStamp = PerformanceManager.GetInstance().Start("DDP", "Initialize Application", "", _application.GetType().Name);
			}
			// The command-line arguments come from the frame window, not from this loader, while
			// the startup-argument string fills the XML configuration slot.
			DFLDesktopApplicationCreateInfo createInfo = new DFLDesktopApplicationCreateInfo(_applicationStartUpArguments,
                                                                                             Callalor.DDP.DesktopFoundationLayer.FrameWindow.DFLFrameWindow.CommandLineArguments,
                                                                                             _activeStateReference);

			try
			{
                // Handlers see the object before it has actions or has been created. Actions are
                // then built and announced, and Create runs last.
                if (DesktopApplicationInitializing != null)
                {
                    DesktopApplicationInitializing(_application);
                }

                //1.prepare
                if (_application is IDesktopApplication2)
                {
                    (_application as IDesktopApplication2).CreateActions();

                    if (ActionsCreated != null)
                    {
                        ActionsCreated(_application);
                    }
                }
                //2.init
                if (_application is IDesktopApplication)
                {
                    (_application as IDesktopApplication).Create(createInfo);
                }
            }
			catch (Exception ex)
			{
				// Timing is stopped before wrapping, so a failed initialization still records its
				// duration. Any exception from the handlers, CreateActions or Create becomes an
				// ApplicationLoadException.
				if (PerformanceManager.IsInitialized)
				{
					PerformanceManager.GetInstance().Stop(timeStamp);
				}
				throw new ApplicationLoadException("An exception occured during the initialisation of the desktop application.", ex);
			}
			if (PerformanceManager.IsInitialized)
			{
				PerformanceManager.GetInstance().Stop(timeStamp);
			}
		}
	}
}
