using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.DesktopServices.DesktopObjectPoolManager;
using Callalor.DDP.DesktopServices.DocumentWindowManager;
using Callalor.DDP.EngineeringDesktop.FrameWindow;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.FoundationObjects.Services;

namespace DDP.EngineeringDesktop.Tests
{
    /// <summary>
    /// Starts the engineering desktop as its Main does (the frame window, shown) and ends it with
    /// its Exit command; the desktop keeps its user data in the User folder beside the program.
    /// Each run of the program gets an application domain of its own, as a process of its own
    /// would give it fresh services and registries.
    /// </summary>
    internal static class Desktop
    {
        /// <summary>
        /// Runs the job (a static method) in a new application domain; a failure of the job fails
        /// the test with its text.
        /// </summary>
        internal static void Run(CrossAppDomainDelegate job)
        {
            AppDomainSetup setup = new AppDomainSetup();
            setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
            AppDomain domain = AppDomain.CreateDomain("EngineeringDesktop", null, setup);
            string failure;
            try
            {
                JobRunner runner = (JobRunner)domain.CreateInstanceAndUnwrap(typeof(JobRunner).Assembly.FullName, typeof(JobRunner).FullName);
                failure = runner.Run(job.Method.DeclaringType.AssemblyQualifiedName, job.Method.Name);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
            if (failure != null)
            {
                throw new Xunit.Sdk.XunitException(failure);
            }
        }

        /// <summary>Runs a job inside its application domain and hands back the text of a failure.</summary>
        private class JobRunner : MarshalByRefObject
        {
            public string Run(string typeName, string methodName)
            {
                try
                {
                    Type.GetType(typeName).GetMethod(methodName, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).Invoke(null, null);
                    return null;
                }
                catch (System.Reflection.TargetInvocationException e)
                {
                    return e.InnerException.ToString();
                }
            }
        }

        /// <summary>The exceptions the desktop reported while it ran.</summary>
        internal static readonly List<Exception> Reports = new List<Exception>();

        static Desktop()
        {
            ExceptionReport.ReportExceptionEvent += delegate(ExceptionReportEventArgs args) { Reports.Add(args.Exception); };
        }

        internal static string UserDirectory
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(ENGFrameWindow).Assembly.Location), "User"); }
        }

        /// <summary>Removes the user data (layouts, persisted settings) of earlier runs.</summary>
        internal static void ForgetUserData()
        {
            if (Directory.Exists(UserDirectory))
            {
                Directory.Delete(UserDirectory, true);
            }
        }

        /// <summary>
        /// While set, an exception report dialog of the desktop is closed as soon as it shows, as
        /// a user acknowledges it; a test of the dialog itself clears it.
        /// </summary>
        internal static bool CloseReportDialogs = true;

        private static Timer _reportDialogCloser;

        internal static ENGFrameWindow Start()
        {
            Reports.Clear();
            if (_reportDialogCloser == null)
            {
                _reportDialogCloser = new Timer();
                _reportDialogCloser.Interval = 100;
                _reportDialogCloser.Tick += delegate
                {
                    foreach (Form form in Application.OpenForms)
                    {
                        if (CloseReportDialogs && form.Visible && form.GetType().Name == "ExceptionDisplayDialog")
                        {
                            form.Close();
                            return;
                        }
                    }
                };
                _reportDialogCloser.Start();
            }
            ENGFrameWindow frame = new ENGFrameWindow(new string[0], 0, 0);
            frame.Show();
            Pump();
            return frame;
        }

        internal static void Exit(ENGFrameWindow frame)
        {
            ((IDesktopFrameManager)frame.DesktopFrameManager).Shutdown();
            Pump();
        }

        internal static void Pump()
        {
            for (int i = 0; i < 20; i++)
            {
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Closes the documents the applications of the shipped loading sequence opened at start.
        /// </summary>
        internal static void CloseDocuments()
        {
            IDocumentWindowManager documents = (IDocumentWindowManager)ServiceManager.GetInstance().QueryService(DocumentWindowManagerService.GUID);
            for (int i = documents.Documents.Count - 1; i >= 0; i--)
            {
                ((DocumentWindow)documents.Documents.GetAt(i)).Close();
            }
            Pump();
        }

        /// <summary>
        /// The action with the GUID, from whichever desktop object pool holds it, found as a menu
        /// item of an application finds it: through a reference.
        /// </summary>
        internal static Callalor.DDP.DesktopObjects.Actions.Action FindAction(string guid)
        {
            DesktopObjectPool pool = DesktopObjectPool.NewDesktopObjectPool();
            pool.GUID = Guid.NewGuid().ToString("B");
            ActionGroup group = pool.NewActionGroup();
            group.Name = "Lookup";
            pool.ActionGroups.Add(group);
            ActionViewItem item = pool.NewActionViewItem();
            item.Name = "LookupItem";
            item.ActionReference.SetByGUID(guid);
            group.SubItems.Add(item);
            ((IDesktopObjectPoolManager)ServiceManager.GetInstance().QueryService(DesktopObjectPoolManagerService.GUID)).CreateDesktopObjectPool(pool);
            return item.ActionReference.Reference;
        }
    }
}
