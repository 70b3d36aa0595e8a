/*
 * Records running applications as XML files, one per application assembly, holding the assembly's
 * descriptive attributes and the saved definition of each created desktop object pool it owns. The
 * constructor subscribes to the factory hook service, so every pool instantiated afterwards is
 * kept in _poolCollection, and its Created event writes its owner's file once. DoCreate registers
 * a Ctrl+Alt+C command action whose click writes a file for every running application, and reads
 * the output folder from configured XML, falling back to the user's Personal folder. Files are
 * named after the assembly, so a later capture of the same assembly replaces the earlier file.
 */
using System;
using System.Text;
using System.Reflection;
using System.Xml;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.FoundationObjects.Services;


using Callalor.DDP.DesktopServices.ConfigurationFileManager;
using Callalor.DDP.DesktopServices.FactoryHookManager;
using Callalor.DDP.DesktopServices.DesktopApplication;
using Callalor.DDP.DesktopServices.DesktopApplicationManager;

using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;

using Callalor.DDP.ApplicationBaseClasses;

using System.Windows.Forms;

namespace Callalor.DDP.MenuBuilder.DDPCaptureApplication
{
    public class DDPCaptureManager : ApplicationFoundation
    {
        /// <summary>
        /// Taken from the service manager in the constructor, used only to subscribe to pool
        /// instantiation events.
        /// </summary>
        private readonly IFactoryHookManager _factoryHookManager;
        /// <summary>
        /// Every pool reported by the factory hook since construction; SaveDesktopObjectPools
        /// filters it by owner and emptied by DoDestroy.
        /// </summary>
        private readonly List<DesktopObjectPool> _poolCollection;
        #region Actions
        private CommandAction _captureAction;
        #endregion Actions
        /// <summary>
        /// Output folder: the Personal folder by default, replaced in DoCreate by a configured
        /// location.
        /// </summary>
        private string _fileLocation;

        /// <summary>
        /// Throws DDPApplicationException when no configuration file manager service is registered;
        /// pools instantiated before this constructor runs are never collected.
        /// </summary>
        public DDPCaptureManager() 
            : base("DDP.MenuBuilder.DDPCaptureApplication.DDPCaptureApplication")
        {            
            _poolCollection = new List<DesktopObjectPool>();
            _fileLocation = string.Empty;

            fixedGUID = "{15A7C0D2-755D-4516-838B-1AA603FF498D}";


            // Set the default path for application XML Files
            IConfigurationFileManager configManager = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;            
            if(configManager == null)
            {
                throw new DDPApplicationException("IConfigurationFileManager not available !");
            }

            _fileLocation = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

            // Registering this application for desktop pool events
            _factoryHookManager = ServiceManager.GetInstance().QueryService(FactoryHookService.GUID) as IFactoryHookManager;
            // From here on each instantiated pool passes through
            // Events_DesktopObjectPoolInstantiated.
            _factoryHookManager.Events.DesktopObjectPoolInstantiated += new DesktopObjectInstantiated(Events_DesktopObjectPoolInstantiated);
        }

        protected override void DoCreate(IDesktopApplicationCreateInfo info)
        {
            // Desktop creation basic steps
            _captureAction = desktopObjectPool.NewCommandAction();
            // A fixed name keeps the action's id (pool GUID and access path) from one start to the
            // next, so that its saved keys find it again.
            _captureAction.Name = "CaptureAction";
            // Ctrl+Alt+C runs captureAction_Click.
            _captureAction.Key.Key = Keys.C | Keys.Alt | Keys.Control;
            _captureAction.Click += new System.EventHandler(captureAction_Click);
            desktopObjectPool.Actions.Add(_captureAction);

            // Configured XML is read by position: the "location" attribute of the first child of
            // the first node, so "<Config><Capture location=\"D:\Out\"/></Config>" gives
            // "D:\Out\".
            if (info.XmlConfiguredInfo != string.Empty)
            {
                XmlDocument document = new XmlDocument();
                // With no resolver, external resources such as DTDs referenced by the
                // configuration are not fetched while loading.
                document.XmlResolver = null;
                document.LoadXml(info.XmlConfiguredInfo);
                _fileLocation = document.ChildNodes[0].ChildNodes[0].Attributes["location"].Value;
                if (!_fileLocation.EndsWith(@"\"))
                {
                    _fileLocation += @"\";
                }
            }
        }

        protected override void DoDestroy(IDesktopApplicationDestroyInfo destroyInfo)
        {
            // Forgets every collected pool, so later captures write files with no pool entries for
            // them.
            _poolCollection.Clear();
        }

        /// <summary>
        /// This method generates the XML file for the given application
        /// 
        /// </summary>
        /// <param name="application">The given application instance</param>
        private void CreateApplicationFile(object application)
        {
            XmlTextWriter tw = null;
            try
            {
                // A managed application may be passed as its Assembly; any other object is
                // described by the assembly defining its type.
                Assembly appAssembly = application as Assembly ?? application.GetType().Assembly;

                string appTitle = string.Empty;
                string appDescription = string.Empty;
                string appConfiguration = string.Empty;
                string appCompany = string.Empty;
                string appProduct = string.Empty;
                string appCopyright = string.Empty;
                string appTrademark = string.Empty;

                // Attributes are matched by full type name; any of the seven not present stays
                // empty and is still written as an empty XML attribute.
                foreach (object attrib in appAssembly.GetCustomAttributes(true))
                {
                    string attribType = attrib.GetType().ToString();

                    switch (attribType)
                    {
                        case "System.Reflection.AssemblyTitleAttribute":
                            AssemblyTitleAttribute attrTitle = (AssemblyTitleAttribute)attrib;
                            appTitle = attrTitle.Title;
                            break;
                        case "System.Reflection.AssemblyDescriptionAttribute":
                            AssemblyDescriptionAttribute attrDesc = (AssemblyDescriptionAttribute)attrib;
                            appDescription = attrDesc.Description;
                            break;
                        case "System.Reflection.AssemblyConfigurationAttribute":
                            AssemblyConfigurationAttribute attrConfig = (AssemblyConfigurationAttribute)attrib;
                            appConfiguration = attrConfig.Configuration;
                            break;
                        case "System.Reflection.AssemblyCompanyAttribute":
                            AssemblyCompanyAttribute attrCompany = (AssemblyCompanyAttribute)attrib;
                            appCompany = attrCompany.Company;
                            break;
                        case "System.Reflection.AssemblyProductAttribute":
                            AssemblyProductAttribute attrProduct = (AssemblyProductAttribute)attrib;
                            appProduct = attrProduct.Product;
                            break;
                        case "System.Reflection.AssemblyCopyrightAttribute":
                            AssemblyCopyrightAttribute attrCopyright = (AssemblyCopyrightAttribute)attrib;
                            appCopyright = attrCopyright.Copyright;
                            break;
                        case "System.Reflection.AssemblyTrademarkAttribute":
                            AssemblyTrademarkAttribute attrTrademark = (AssemblyTrademarkAttribute)attrib;
                            appTrademark = attrTrademark.Trademark;
                            break;
                        default:
                            break;
                    }
                }

                AssemblyName asbmName = appAssembly.GetName();
                string culture = asbmName.CultureInfo.ToString();

                //Creating the directory, if it does not exist
                DirectoryInfo dir = new DirectoryInfo(_fileLocation);
                // Missing parent folders are created as well.
                if (!dir.Exists)
                {
                    dir.Create();
                }

                //Creating the XML File
                StringBuilder fileNameBuilder = new StringBuilder();
                // For folder D:\Out and assembly simple name MyApp this gives D:\Out\MyApp.xml.
                fileNameBuilder.Append(dir.FullName).Append("\\").Append(appAssembly.GetName().Name).Append(".xml");
                string fileName = fileNameBuilder.ToString();

                // Null encoding makes the writer use UTF-8; an existing file of that name is
                // overwritten.
                tw = new XmlTextWriter(fileName, null);
                tw.Formatting = System.Xml.Formatting.Indented;

                //Starting the XML
                tw.WriteStartDocument();
                tw.WriteStartElement("Application");
                tw.WriteAttributeString("Title", appTitle);
                tw.WriteAttributeString("Description", appDescription);
                tw.WriteAttributeString("Configuration", appConfiguration);
                tw.WriteAttributeString("Company", appCompany);
                tw.WriteAttributeString("Product", appProduct);
                tw.WriteAttributeString("Copyright", appCopyright);
                tw.WriteAttributeString("Trademark", appTrademark);
                tw.WriteAttributeString("Culture", culture);

                //Starting the XML for DesktopObjectPools
                tw.WriteStartElement("DesktopObjectPools");
                // The pool elements must be written between these start and end calls so they nest
                // under DesktopObjectPools.
                this.SaveDesktopObjectPools(application, tw);
                tw.WriteEndElement();
                //Ending the XML for DesktopObjectPools

                //Ending the XML
                tw.WriteEndElement();
                tw.WriteEndDocument();
                tw.Flush();

            }
            catch (Exception ex)
            {
                throw new CreateApplicationFileException("An error occured capturing application information.", ex);
            }
            finally
            {
                // Closing in finally releases the file even when writing failed part way, leaving
                // a partial file.
                if (tw != null)
                {
                    tw.Close();
                }
            }            
        }

        /// <summary>
        /// This method saves the Object pool information to the given writer
        /// </summary>
        /// <param name="application">The applicationt isstance for witch the Object poor information is desired</param>
        /// <param name="tw">The writer to which the output is written</param>
        private void SaveDesktopObjectPools(object application, XmlWriter tw)
        {
            try
            {
                //Looping for every Desktop Object Poll created
                IEnumerator enumPool = _poolCollection.GetEnumerator();
                while (enumPool.MoveNext())
                {
                    DesktopObjectPool pool = (DesktopObjectPool)(enumPool.Current);

                    // A pool counts as the application's when its owner is the application object
                    // or the assembly of the application's type.
                    if (pool.OwnerObject == application ||      // To deal with native application - plugin application
                        pool.OwnerObject == application.GetType().Assembly)         // To deal with managed applications
                    {
                        if (pool.IsCreated)
                        {
                            tw.WriteStartElement("DesktopObjectPool");
                            tw.WriteAttributeString("guid", pool.GUID);
                            // The pool's own XML is stored as attribute text, so the writer
                            // escapes its markup.
                            tw.WriteAttributeString("definition", pool.SaveXml());
                            tw.WriteEndElement();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new SavingDesktopObjectPoolException("An error occured capturing desktop object pool information.", ex);
            }
        }

        private void Events_DesktopObjectPoolInstantiated(object sender, FactoryHookServiceEventArgs args)
        {        
            // Keeps the pool so any later capture of its owner includes it.
            _poolCollection.Add(args.InstantiatedObject as DesktopObjectPool);

            args.InstantiatedObject.Created += new EventHandler(DesktopObjectPoolCreated);
        }

        private void DesktopObjectPoolCreated(object sender, System.EventArgs e)
        {
            DesktopObjectPool pool = sender as DesktopObjectPool;
            if (pool != null)
            {
                // Unsubscribing with an equal delegate removes the handler, so each pool writes
                // its owner's file only once; every later pool of the same owner rewrites that
                // file with all its pools created so far.
                pool.Created -= new EventHandler(DesktopObjectPoolCreated);
                CreateApplicationFile(pool.OwnerObject);
            }
        }

        private void captureAction_Click(object sender, System.EventArgs args)
        {
            // Writes one file for each running application, in list order; an exception from one
            // stops the rest.
            IDesktopApplicationManager desktopAppManager = ServiceManager.GetInstance().QueryService(DesktopApplicationManagerService.GUID) as IDesktopApplicationManager;
            IApplicationList appList = desktopAppManager.RunningApplications;
            for (int iApp = 0; iApp < appList.Count; iApp++)
            {
                object application = appList.GetAt(iApp);
                CreateApplicationFile(application);
            }
        }
    }
}
