/*
 * Opens a project and runs a fixed start function on its DTMs. A relative project path is resolved
 * against the project template location before the project is opened. For each DTM in the opened
 * frame project, the DTM is opened and must be an FDT 1.2.x proxy. Its function XML is searched
 * for the function named "LE.TCI.START.C2INIT", and the CommandFunction with that id is then
 * looked up in its function tree and executed. A DTM that fails any of these checks is skipped.
 * Each proxy is disposed at the end of its loop pass by the using block.
 */
using System.IO;
using Fdt.Dtm.Functions;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Xml;
using CommonServiceLocator;
using SensorStudio2.CmdLinePlugin.Helpers;

namespace SensorStudio2.CmdLinePlugin
{
    internal class InvokeTciAction
    {
        private readonly IProjectService _projectService;
        private readonly IProjectOperationService _projectOperationService;
        private readonly string _projectFile;
        private readonly string _tciFile;

        public InvokeTciAction(IProjectService projectService, IProjectOperationService projectOperationService, string projectFile, string tciFile)
        {
            _projectService = projectService;
            _projectOperationService = projectOperationService;
            _projectFile = projectFile;
            _tciFile = tciFile;
        }

        public void Execute()
        {
            var projectTemplateSetting = ServiceLocator.Current.GetInstance<IProjectTemplateSetting>();
            var projectTemplateDir = projectTemplateSetting.ProjectTemplatesLocation;

            var absoluteProjectFile = _projectFile;
            // Example: a project file "a.prj" with template directory D becomes Path.Combine(D,
            // "a.prj"). A rooted path is used as given.
            if (!Path.IsPathRooted(absoluteProjectFile))
            {
                absoluteProjectFile = Path.Combine(projectTemplateDir, absoluteProjectFile);
            }

            File.Exists(absoluteProjectFile);

            _projectOperationService.OpenProject($"{absoluteProjectFile}");

            // No frame project after the open call means no DTM function is run.
            if (_projectService.FrameProject == null)
            {
                return;
            }

            foreach (var dtmListItem in _projectService.FrameProject.DTMs)
            {
                using (var dtmProxy = dtmListItem.OpenDTM())
                {
                    // Only this proxy type exposes the function XML and the function list used
                    // below.
                    if (!(dtmProxy is IFDT12xDTMProxy fdt12xDtmProxy))
                    {
                        continue;
                    }

                    var functionInfo = fdt12xDtmProxy.DTMFunctions;

                    var functionId = GetTciFunctionId(fdt12xDtmProxy);
                    if (!functionId.HasValue)
                    {
                        continue;
                    }

                    var function = FindFunctionItem(functionId.Value, functionInfo.FunctionItems);

                    if (function != null)
                    {
                        dtmProxy.ExecuteFunction(function);
                    }
                }
            }
        }

        /// <summary>
        /// Searches depth first and returns the first CommandFunction whose FunctionId equals id. A
        /// FunctionGroup's children are searched before its later siblings. Returns null when
        /// nothing matches.
        /// </summary>
        private CommandFunction FindFunctionItem(int id, Fdt.FdtList<FunctionItem> functionItems)
        {
            foreach (var functionItem in functionItems)
            {
                if (functionItem is CommandFunction ff && ff.FunctionId == id)
                {
                    return ff;
                }

                if (!(functionItem is FunctionGroup functionGroup))
                {
                    continue;
                }

                var function = FindFunctionItem(id, functionGroup.FunctionItems);

                if (function != null)
                {
                    return function;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the FunctionID of the first function whose name exactly equals the fixed TCI
        /// name, compared case-sensitively. Returns null when Functions is null or no name matches.
        /// </summary>
        private int? GetTciFunctionId(IFDT12xDTMProxy fdt12xDtmProxy)
        {
            var functionXml = fdt12xDtmProxy.DtmFunctionXml;
            if (functionXml.Functions != null)
            {
                foreach (var function in functionXml.Functions)
                {
                    if (function.Name == "LE.TCI.START.C2INIT")
                    {
                        return function.FunctionID;
                    }
                }
            }
            return null;
        }
    }
}
