using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Callalor.DDP.Logging.EventSchema;
using Callalor.DDP.XmlDoc;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopServices.DesktopApplicationManager;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.DesktopServices.ToolWindowManager;
using Callalor.DDP.FoundationObjects.Performance;
using Callalor.DDP.DesktopFoundationLayer.WindowsImplementation;
using Callalor.DDP.DesktopFoundationLayer.DesktopFrameManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.Exceptions;
using Callalor.DDP.DesktopServices.DocumentWindowManager;
using Callalor.DDP.BaseUtils.Win32APIHelper;

namespace Callalor.DDP.DesktopFoundationLayer.DesktopApplicationManagerImplementation
{
	/// <summary>
	/// DesktopApplicationManager
	/// </summary>
	public class DFLDesktopApplicationManager : DesktopApplicationManagerEvents, IDesktopApplicationManager
	{
		#region Member variables

		/// <summary>
		/// list of currently loaded desktop applications.
		/// </summary>
		private readonly DFLDesktopApplicationCollection _desktopApplicationCollection;
		private DFLDesktopFrameManager _desktopFrameManager;
		private readonly List<DFLDesktopApplicationLoader> _desktopLoadingSequences = new List<DFLDesktopApplicationLoader>();

		#endregion Member variables

		public DFLDesktopApplicationManager()
		{
			_desktopApplicationCollection = new DFLDesktopApplicationCollection();
			ServiceManager.GetInstance().RegisterService(DesktopApplicationManagerService.GUID, this);
		}

		#region Event definitions

		public override event Callalor.DDP.DesktopServices.DesktopApplicationManager.DesktopApplicationLoadingEventHandler DesktopApplicationLoading;
		public override event Callalor.DDP.DesktopServices.DesktopApplicationManager.DesktopApplicationUnLoadingEventHandler DesktopApplicationUnLoading;
		public override event Callalor.DDP.DesktopServices.DesktopApplicationManager.DesktopApplicationLoadedEventHandler DesktopApplicationLoaded;
		public override event Callalor.DDP.DesktopServices.DesktopApplicationManager.DesktopApplicationUnLoadedEventHandler DesktopApplicationUnLoaded;
		public override event Callalor.DDP.DesktopServices.DesktopApplicationManager.DesktopApplicationActionsCreatedEventHandler DesktopApplicationActionsCreated;
		public override event Callalor.DDP.DesktopServices.DesktopApplicationManager.DesktopApplicationInitializingEventHandler DesktopApplicationInitializing;
		public override event Callalor.DDP.DesktopServices.DesktopApplicationManager.DesktopApplicationUserControlCreatedEventHandler DesktopApplicationUserControlCreated;

		#endregion Event definitions

		#region IDesktopApplicationManager Members

		/// <summary>
		/// Loads a DesktopApplication from an assembly.
		/// If there is an entry in the configuration file, 
		/// this configuration will be used to initialize the DesktopApplication.
		/// The object will be initialized from this assembly.
		/// </summary>
		/// <param name="assemblyName">Name of the assembly.</param>
		/// <param name="typeName">Name of the type.</param>
		/// <param name="xmlConfiguration">The xml configuration.</param>
		/// <returns>a DesktopApplication or null</returns>
		object IDesktopApplicationManager.LoadApplication(string assemblyName, string typeName, string xmlConfiguration)
		{
			return ((IDesktopApplicationManager)this).LoadApplication(assemblyName, typeName, xmlConfiguration, string.Empty);
		}

		/// <summary>
		/// Loads a DesktopApplication from an assembly.
		/// If there is an entry in the configuration file and not the forceNewConfiguration param is given, 
		/// this configuration will be used to initialize the DesktopApplication.
		/// The object will be initialized from this assembly.
		/// </summary>
		/// <param name="assemblyName">Name of the assembly.</param>
		/// <param name="typeName">Name of the type.</param>
		/// <param name="xmlConfiguration">The xml configuration.</param>
		/// <param name="activeStateReference">The active state reference.</param>
		/// <returns>a DesktopApplication or null</returns>
		object IDesktopApplicationManager.LoadApplication(string assemblyName, string typeName, string xmlConfiguration, string activeStateReference)
		{
			// A single cancelling listener stops the load before the cover window is shown, so
			// nothing needs undoing and the caller gets null.
			if (OnDesktopApplicationLoading(assemblyName, typeName))
				return null;
			
			IDesktopFrameManager desktopFrameManager = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as IDesktopFrameManager;
			desktopFrameManager.ShowFacadeWindow(true);
			object app = null;
			IToolWindowManager toolWindowManager = ServiceManager.GetInstance().QueryService(ToolWindowManagerService.GUID) as IToolWindowManager;
			if (toolWindowManager != null)
				((DFLToolWindowEvents)toolWindowManager.Events).SuppressEvents = true;
			try
			{
				DFLDesktopApplicationLoader appLoader = new DFLDesktopApplicationLoader();
				appLoader.ActionsCreated += loader_ActionsCreated;
				appLoader.DesktopApplicationInitializing += loader_DesktopApplicationInitializing;
				// Create can leave the loader unloaded without throwing; then the loader is
				// dropped, no Loaded event fires and null is returned.
				appLoader.Create(assemblyName, typeName, xmlConfiguration, activeStateReference);
				if (appLoader.IsLoaded)
				{
					_desktopApplicationCollection.Add(appLoader);
					OnDesktopApplicationLoaded(appLoader.Application);
					// The loader handlers are detached only on success; a failed loader keeps them
					// but is not stored anywhere.
					appLoader.ActionsCreated -= loader_ActionsCreated;
					appLoader.DesktopApplicationInitializing -= loader_DesktopApplicationInitializing;
					app = appLoader.Application;
				}
			}
			catch (Exception e)
			{
				// The cover is hidden here before reporting, so the report is visible; the lines
				// after the catch repeat this, which must stay harmless.
				desktopFrameManager.ShowFacadeWindow(false);
				Win32APIHelper.ShowAllWindows();
				ExceptionReport.DoReport(e);
				app = null;
			}
			desktopFrameManager.ShowFacadeWindow(false);
			Win32APIHelper.ShowAllWindows();
			if (toolWindowManager != null)
				((DFLToolWindowEvents)toolWindowManager.Events).SuppressEvents = false;
			// Load errors are reported and swallowed, so callers only see null and never an
			// exception.
			return app;
		}

		/// <summary>
		/// Unloads a desktop application.
		/// </summary>
		/// <param name="desktopApplication">The desktop application.</param>
		void IDesktopApplicationManager.UnloadApplication(object desktopApplication)
		{
			DFLDesktopApplicationLoader appLoader = null;
			bool closeFacade = false;
			bool isOkayToClose = true;

			IDesktopFrameManager iDesktopFrameManager = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as IDesktopFrameManager;
			try
			{
				appLoader = _desktopApplicationCollection.Get(desktopApplication);
				// Get is assumed to find the application; if it does not, the resulting exception
				// is rethrown by the outer catch as an unload failure.
				if (OnDesktopApplicationUnLoading(appLoader.Application))
					return;

				// The returned flag records whether this call raised the cover, so only that case
				// hides it again in the catch blocks or the finally.
				closeFacade = iDesktopFrameManager.ShowFacadeWindow(true);
				IDocumentWindowManager iDocumentWindowManager = ServiceManager.GetInstance().QueryService(DocumentWindowManagerService.GUID) as IDocumentWindowManager;
				DFLWindowManager dflWindowManager = iDocumentWindowManager as DFLWindowManager;
				// Ask whether the documents of the application may be closed
				if (iDocumentWindowManager != null && dflWindowManager != null)
				{
					// Only documents whose object pool is owned by this application are asked; the
					// first refusal stops the loop and leaves the application loaded without an
					// event.
					for (int i = 0; i < iDocumentWindowManager.Documents.Count; i++)
					{
						DocumentWindow documentWindow = iDocumentWindowManager.Documents.GetAt(i);
						if (documentWindow != null && documentWindow.AttachedDesktopObjectPool != null &&
							documentWindow.AttachedDesktopObjectPool.OwnerObject == appLoader.Application)
						{
							// The second argument is passed as false for every document checked
							// here.
							if (!(isOkayToClose = dflWindowManager.CanCloseDocument(documentWindow, false)))
								break;
						}
					}
				}
				if(isOkayToClose)
				{
					try
					{
						// Destroy runs before removal from the collection, so a throwing Destroy
						// leaves the application listed as running.
						appLoader.DestroyApplication();
						_desktopApplicationCollection.Remove(desktopApplication);
						OnDesktopApplicationUnLoaded(desktopApplication);
					}
					catch (Exception e)
					{
						if (closeFacade)
						{
							iDesktopFrameManager.ShowFacadeWindow(false);
							Win32APIHelper.ShowAllWindows();
							// Cleared so the finally block does not hide the cover a second time.
							closeFacade = false;
						}
						// This throw is caught by the outer catch and wrapped again, so the caller
						// sees two levels of message.
						ThrowApplicationCreatedClosedException("Exception destroying application ", e, appLoader.Application);
					}
				}
			}
			catch (Exception e)
			{
				if (closeFacade)
				{
					iDesktopFrameManager.ShowFacadeWindow(false);
					Win32APIHelper.ShowAllWindows();
					closeFacade = false;
				}
				ThrowApplicationCreatedClosedException("Exception unloading application ", e, appLoader == null ? null : appLoader.Application);
			}
			finally
			{
				if (closeFacade)
				{
					iDesktopFrameManager.ShowFacadeWindow(false);
					Win32APIHelper.ShowAllWindows();
				}
			}
		}

		/// <summary>
		/// This returns a list of the running desktop applications.
		/// </summary>
		IApplicationList IDesktopApplicationManager.RunningApplications
		{
			get
			{
				return _desktopApplicationCollection.GetApplicationList();
			}
		}

		/// <summary>
		/// This determines whether an application is already running or not.
		/// </summary>
		/// <param name="assembly">The assembly name.</param>
		/// <param name="type">The type name.</param>
		/// <returns>true if the application is already running; otherwise false.</returns>
		bool IDesktopApplicationManager.IsApplicationRunning(string assembly, string type)
		{
			return _desktopApplicationCollection.Contains(assembly, type);
		}

		/// <summary>
		/// Return the DesktopApplicationManagerEvent
		/// </summary>
		DesktopApplicationManagerEvents IDesktopApplicationManager.Events
		{
			get { return this; }
		}

		#endregion IDesktopApplicationManager Members

		#region helpers

		/// <summary>
		/// Unlike UnloadApplication, this asks no listener and no document, and the finally removes
		/// the application from the collection even when Destroy throws.
		/// </summary>
		private void CloseDesktopApplication(DFLDesktopApplicationLoader appLoader)
		{
			try
			{
				appLoader.DestroyApplication();
				OnDesktopApplicationUnLoaded(appLoader.Application);
			}
			catch (Exception e)
			{
				ThrowApplicationCreatedClosedException("Exception destroying application ", e, appLoader.Application);
			}
			finally
			{
				_desktopApplicationCollection.Remove(appLoader.Application);
			}
		}

		/// <summary>
		/// If a loader is given, the application will be
		/// created and initialized. After that 
		/// applicationLoaded event will be raised.
		/// </summary>
		/// <param name="appLoader">the loader</param>
		public void CreateDesktopApplication(DFLDesktopApplicationLoader appLoader)
		{
			// A loader whose assembly was not loaded is skipped silently; it is not added to the
			// collection.
			if (appLoader == null || appLoader.IsLoaded == false)
				return;

			try
			{
				long token = 0;
				if (PerformanceManager.IsInitialized)
					token = PerformanceManager.GetInstance().Start("EngineeringDesktop", "LoadApplication", "Initialize", appLoader.Application != null ? appLoader.Application.GetType().ToString() : "?");

				// The loader is added before initialization, so an initialization failure leaves
				// it in the running list.
				_desktopApplicationCollection.Add(appLoader);
				OnDesktopApplicationInitializing(appLoader.Application);
				appLoader.InitializeFromApplicationInfo();

				// The timing is stopped only on success; an exception skips Stop for this token.
				if (PerformanceManager.IsInitialized)
					PerformanceManager.GetInstance().Stop(token);

				OnDesktopApplicationLoaded(appLoader.Application);
			}
			catch (Exception e)
			{
				ThrowApplicationCreatedClosedException("Exception initializing application ", e, appLoader.Application);
			}
		}

		/// <summary>
		/// Always throws. A NormalizeGUIDException anywhere in the inner chain replaces the leading
		/// text, then the assembly name and the outer message are appended, for example "Exception
		/// unloading application " + assembly name + newline + message.
		/// </summary>
		private static void ThrowApplicationCreatedClosedException(string exceptionText, Exception ex, object application)
		{
			string text = exceptionText;
			Exception tempEx = ex;
			while (tempEx != null)
			{
				if (tempEx.GetType() == typeof(NormalizeGUIDException))
				{
					text = "NormalizeGUIDException for application ";
					break;
				}
				tempEx = tempEx.InnerException;
			}
			if (application != null)
				text += Assembly.GetAssembly(application.GetType()).GetName().Name;
			text = text + "\n" + ex.Message;
			TraceMessageEvent.Raise(text);
			ApplicationException outEx = new ApplicationException(text, ex);
			throw outEx;
		}

		/// <summary>
		/// This method determines whether it is possible to 
		/// unload all applications or not.
		/// </summary>
		public bool CanUnLoadAllApplications()
		{
			// Stops at the first application whose unloading is cancelled; listeners of later
			// applications are not asked.
			foreach (DFLDesktopApplicationLoader appLoader in _desktopApplicationCollection)
			{
				// Ask whether the application may be unloaded
				if (OnDesktopApplicationUnLoading(appLoader.Application))
					return false;
			}
			return true;
		}

		#endregion helpers

		#region Event methods

		/// <summary>
		/// This event handler is called before a new desktop application becomes loaded!
		/// </summary>
		/// <param name="assemblyName">Name of the assembly.</param>
		/// <param name="typeName">Name of the type.</param>
		protected bool OnDesktopApplicationLoading(string assemblyName, string typeName)
		{
			if (DesktopApplicationLoading != null)
			{
				// Each handler gets its own event args and the first to cancel ends the loop, so
				// later handlers are not called.
				Delegate[] methods = DesktopApplicationLoading.GetInvocationList();
				foreach (Delegate method in methods)
				{
					DesktopApplicationLoadingEventHandler loadingHandler = (DesktopApplicationLoadingEventHandler)method;
					DesktopApplicationLoadingEventArgs e = new DesktopApplicationLoadingEventArgs(assemblyName, typeName);
					loadingHandler(this, e);
					if (e.Cancel)
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// This event handler is called before a new desktop application becomes unloaded!
		/// </summary>
		/// <param name="desktopApplication">Application object</param>
		protected bool OnDesktopApplicationUnLoading(object desktopApplication)
		{
			if (DesktopApplicationUnLoading != null)
			{
				// Same per-handler loop as for loading: the first cancel wins and the rest are
				// skipped.
				Delegate[] methods = DesktopApplicationUnLoading.GetInvocationList();
				foreach (Delegate method in methods)
				{
					DesktopApplicationUnLoadingEventHandler loadingHandler = (DesktopApplicationUnLoadingEventHandler)method;
					DesktopApplicationUnLoadingEventArgs e = new DesktopApplicationUnLoadingEventArgs(desktopApplication);
					loadingHandler(this, e);
					if (e.Cancel)
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// This event handler is called if a new desktop application unloaded!
		/// </summary>
		/// <param name="desktopApplication">Application object</param>
		protected void OnDesktopApplicationUnLoaded(object desktopApplication)
		{
			DesktopApplicationUnLoaded?.Invoke(this, new DesktopApplicationUnLoadedEventArgs(desktopApplication));
		}

		/// <summary>
		/// This event handler is called if a new desktop application loaded!
		/// </summary>
		/// <param name="desktopApplication">Application object</param>
		protected void OnDesktopApplicationLoaded(object desktopApplication)
		{
			DesktopApplicationLoaded?.Invoke(this, new DesktopApplicationLoadedEventArgs(desktopApplication));
		}

		/// <summary>
		/// This event handler is called after the actions for a 
		/// desktop application were created!
		/// </summary>
		/// <param name="desktopApplication">Application object</param>
		protected void OnDesktopApplicationActionsCreated(object desktopApplication)
		{
			DesktopApplicationActionsCreated?.Invoke(this, new DesktopApplicationActionsCreatedEventArgs(desktopApplication));
		}

		/// <summary>
		/// This event handler is called when a 
		/// desktop application is being initialized!
		/// </summary>
		/// <param name="desktopApplication">Application object</param>
		protected void OnDesktopApplicationInitializing(object desktopApplication)
		{
			DesktopApplicationInitializing?.Invoke(this, new DesktopApplicationInitializingEventArgs(desktopApplication));
		}

		/// <summary>
		/// This event handler is called after a UserControl of the base 
		/// class IDeDesktopApplication was created!
		/// </summary>
		/// <param name="sender">UserControl object</param>
		protected void OnDesktopApplicationUserControlCreated(object sender)
		{
			DesktopApplicationUserControlCreated?.Invoke(this);
		}

		#endregion Event methods

		/// <summary>
		/// Closes whatever is first in the collection until it is empty; CloseDesktopApplication
		/// always removes its loader, so each pass shrinks the list even when a close fails.
		/// </summary>
		public void CloseDesktop()
		{
			DFLDesktopApplicationLoader appLoader = _desktopApplicationCollection.GetFirstApplicationLoaderInList();
			while (appLoader != null)
			{
				try
				{
					CloseDesktopApplication(appLoader);
					appLoader = _desktopApplicationCollection.GetFirstApplicationLoaderInList();
				}
				catch (Exception e)
				{
					ExceptionReport.DoReport(e);
						// ignore exceptions here in order to continue shutting down the desktop.
					appLoader = _desktopApplicationCollection.GetFirstApplicationLoaderInList();
				}
			}
			// Clears any entries left behind even though the loop has already emptied the list.
			_desktopApplicationCollection.Clear();
		}
		#region Application Loading

		/// <summary>
		/// This property returns a list of the loadingsequencs.
		/// </summary>
		public IList<DFLDesktopApplicationLoader> LoadingSequenceApplicationList
		{
			get
			{
				return _desktopLoadingSequences;
			}
		}

		/// <summary>
		/// Creates all loaders from the config file. loadAssembly= true --> all assemblies will be loaded.
		/// </summary>
		[Obsolete("use ProcessConfigDocument(Xml configXml, bool loadAssembly)", true)]
		public void ProcessConfigDocument(Xml configXml, ArrayList applicationLoaders, bool loadAssembly)
		{
			List<DFLDesktopApplicationLoader> loaders = new List<DFLDesktopApplicationLoader>();
			foreach (DFLDesktopApplicationLoader loader in applicationLoaders)
				loaders.Add(loader);
			ProcessConfigDocument(configXml, loadAssembly, loaders);
		}

		/// <summary>
		/// Creates all loaders from the config file. loadAssembly= true --> all assemblies will be loaded.
		/// </summary>
		[Obsolete("use ProcessConfigDocument(Xml configXml)", true)]
		public void ProcessConfigDocument(Xml configXml, ArrayList applicationLoaders)
		{
			List<DFLDesktopApplicationLoader> loaders = new List<DFLDesktopApplicationLoader>();
			foreach (DFLDesktopApplicationLoader loader in applicationLoaders)
				loaders.Add(loader);
			ProcessConfigDocument(configXml, true, loaders);
		}

		/// <summary>
		/// Creates all loaders from the config file. loadAssembly= true --> all assemblies will be loaded.
		/// </summary>
		public void ProcessConfigDocument(Xml configXml, bool loadAssembly)
		{
			// Loaders from this overload are kept in the loading sequence list, which
			// CreateLoadedApplications later works through.
			ProcessConfigDocument(configXml, loadAssembly, _desktopLoadingSequences);
		}

		/// <summary>
		/// Creates all loaders from the config file. loadAssembly= true --> all assemblies will be loaded.
		/// </summary>
		private void ProcessConfigDocument(Xml configXml, bool loadAssembly, ICollection<DFLDesktopApplicationLoader> listAppl)
		{
			// get list of applications to laod from the loadingArea
			Xml configAppToLoad = configXml.FindChild("LoadApplications");
			// A missing LoadApplications or ApplicationInfos section, or an empty load list, adds
			// no loaders and raises no error.
			if (configAppToLoad == null)
				return;

			// get list of ApplicationInfos from the ApplicationInfoArea
			Xml appInfoArea = configXml.FindChild("ApplicationInfos");
			if (appInfoArea == null) // ApplicationInfoArea is empty
				return;
			if (configAppToLoad.NumChildren < 1) 
				return; // nothing to load

			// walk through all entries
			for (int index = 0; index < configAppToLoad.NumChildren; index++)
			{
				try
				{
					// The index counts all children of the load list, while the lookup is by the
					// LoadApplication tag.
					Xml aLoader = configAppToLoad.GetNthChildWithTag("LoadApplication", index);
					string appIDValue = aLoader.GetAttrValue(Attributes.ApplicationID);
					Xml appInfo = appInfoArea.SearchForAttribute(appInfoArea, "ApplicationInfo", "AppID", appIDValue);

					// An entry with no matching ApplicationInfo is reported and skipped; the
					// remaining entries still load.
					if (appInfo == null || appInfo.GetType() != typeof(Xml))
						throw new ApplicationLoadException("No application Info in the configuration file.");
					string delayLoading = appInfo.GetAttrValue(Attributes.DelayLoading);
					bool delayLoad;
					// A missing or unparsable DelayLoading value leaves delayLoad false, so the
					// application loads normally.
					bool.TryParse(delayLoading, out delayLoad);

					// create the loader
					DFLDesktopApplicationLoader appLoader = new DFLDesktopApplicationLoader();
					appLoader.ActionsCreated += loader_ActionsCreated;
					// fill the loader with all necessary informations
					appLoader.LoadFromApplicationInfo(appInfo, loadAssembly && !delayLoad);
					appLoader.SetDelayedLoad(delayLoad);
					// add loader to the loading area
					listAppl.Add(appLoader);
				}
				catch (Exception e)
				{
					ExceptionReport.DoReport(e);
				}
			}
		}

		/// <summary>
		/// Creates all loaders from the config file.
		/// </summary>
		public void ProcessConfigDocument(Xml configXml)
		{
			ProcessConfigDocument(configXml, true);
		}

		/// <summary>
		/// Creates a loader based on the given informations
		/// </summary>
		internal DFLDesktopApplicationLoader InitializeApplicationLoaders(string assemblyName, string typeName, string startUpArgs)
		{
			DFLDesktopApplicationLoader loader = new DFLDesktopApplicationLoader(assemblyName, typeName, startUpArgs);
			loader.ActionsCreated += loader_ActionsCreated;
			_desktopLoadingSequences.Add(loader);
			return loader;
		}

		/// <summary>
		/// Show or Hide all the Window.
		/// </summary>
		public void UpdateSnapShotWindow(bool show)
		{
		
		}

		/// <summary>
		/// Creates all applications in the loading area of the loader.
		/// </summary>
		[Obsolete("CreateLoadedApplications()", true)]
		public void CreateLoadedApplications(ArrayList applicationLoaders)
		{
			List<DFLDesktopApplicationLoader> loaders = new List<DFLDesktopApplicationLoader>();
			foreach (DFLDesktopApplicationLoader loader in applicationLoaders)
				loaders.Add(loader);
			CreateLoadedApplications(loaders);
		}

		/// <summary>
		/// Creates all applications in the loading area of the loader.
		/// </summary>
		public void CreateLoadedApplications()
		{
			CreateLoadedApplications(_desktopLoadingSequences);
		}

		private void GetDesktopFrameManager()
		{
			if (_desktopFrameManager == null)
			{
				_desktopFrameManager = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as DFLDesktopFrameManager;
				if (_desktopFrameManager == null)
				{
					throw new NullReferenceException("The Desktop frame manager service is null.");
				}
			}
		}

		public void CreateLoadedApplicationsFromCache(IList<DFLDesktopApplicationLoader> cachedList)
		{
			foreach (DFLDesktopApplicationLoader appLoader in cachedList)
			{
				// Fresh loaders are built from assembly, type and start-up arguments only; no
				// event handlers are attached to them.
				DFLDesktopApplicationLoader newLoader = new DFLDesktopApplicationLoader(appLoader.AssemblyName, appLoader.TypeName, appLoader.ApplicationStartUpArguments);
				_desktopLoadingSequences.Add(newLoader);
			}
		}

		public IList<DFLDesktopApplicationLoader> CreateCacheLoadSequenceList()
		{
			IList<DFLDesktopApplicationLoader> iList = new List<DFLDesktopApplicationLoader>();
			//Add the selected application to the cache list
			foreach (DFLDesktopApplicationLoader appLoader in _desktopLoadingSequences)
			{
				// Copies hold only the three identity values, so the cache list shares no loader
				// state with the live sequence.
				DFLDesktopApplicationLoader newLoader = new DFLDesktopApplicationLoader(appLoader.AssemblyName, appLoader.TypeName, appLoader.ApplicationStartUpArguments);
				iList.Add(newLoader);
			}
			return iList;
		}

		/// <summary>
		/// Creates all applications in the loading area of the loader.
		/// </summary>
		private void CreateLoadedApplications(IEnumerable<DFLDesktopApplicationLoader> myList)
		{
			foreach (DFLDesktopApplicationLoader appLoader in myList)
			{
				// The frame manager is fetched lazily and cached; it throws if the service is
				// missing.
				GetDesktopFrameManager();
				// Once the frame starts closing, loading stops and no further applications are
				// created.
				if (_desktopFrameManager.FrameWindow.IsFrameClosing())
				{
					break;
				}

				try
				{
					CreateDesktopApplication(appLoader);
				}
				catch (Exception e)
				{
					// A failure in one application is reported and the loop continues with the
					// next loader.
					ExceptionReport.DoReport(e);
				}
			}
		}
		#endregion

		#region LoaderEvent handling

		private void loader_ActionsCreated(object application)
		{
			OnDesktopApplicationActionsCreated(application);
		}

		private void loader_DesktopApplicationInitializing(object application)
		{
			OnDesktopApplicationInitializing(application);
		}

		#endregion LoaderEvent handling
	}
}
