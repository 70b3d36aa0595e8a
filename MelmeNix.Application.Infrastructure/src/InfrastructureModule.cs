/*
 * MEF exports this Prism module as one shared instance. When Prism initializes it, it switches off
 * error-log flashing through the controller that MEF injects.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using Microsoft.Practices.Prism.Modularity;

namespace MelmeNix.Application.Infrastructure
{
    [ModuleExport(typeof(InfrastructureModule))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class InfrastructureModule : IModule
    {
        private readonly IErrorLogFlashingController _errorLogFlashingController;

        /// <summary>
        /// MEF supplies the controller through this constructor before Initialize can run.
        /// </summary>
        [ImportingConstructor]
        public InfrastructureModule(IErrorLogFlashingController errorLogFlashingController)
        {
            _errorLogFlashingController = errorLogFlashingController;
        }

        public void Initialize()
        {
            _errorLogFlashingController.StopFlashErrorLogView(false);
        }

    }
}
