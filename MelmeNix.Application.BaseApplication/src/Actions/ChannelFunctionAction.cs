/*
 * Opens the channel functions dialog for the active device's DTM. IsExecutable requires the DTM
 * view context, an active node in both the project service and the injected FDT project, an
 * installed DTM, and an Fdt1 or Fdt2Gateway type whose list item is not an FDT2 item. Execute
 * opens a DTM proxy for the active node and hands it, with the menu template and the catalogue, to
 * a view model resolved by name. The dialog service then shows that view model.
 */
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using Fdt.Dtm;
using System;
using System.ComponentModel.Composition;
using CommonServiceLocator;

namespace MelmeNix.Application.Actions
{
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ChannelFunctionAction : DeviceAction
    {
        private readonly IDialogService _dialogService;
        private IDtmCatalogueService _dtmCatalogueService;
        private BaseAppEnvironmentGui _baseAppEnvironmentGui;
        private IDTMMenuTemplateBuilder _dtmMenuTemplateBuilder;
        private readonly IFdtProject _fdtProject;

        [ImportingConstructor]
        public ChannelFunctionAction(IDtmCatalogueService dtmCatalogueService, BaseAppEnvironmentGui baseAppEnvironmentGui, IDTMMenuTemplateBuilder dtmMenuTemplateBuilder, IFdtProject fdtProject, IDialogService dialogService)
        {
            _dtmCatalogueService = dtmCatalogueService;
            _baseAppEnvironmentGui = baseAppEnvironmentGui;
            _dtmMenuTemplateBuilder = dtmMenuTemplateBuilder;
            _dialogService = dialogService;
            _fdtProject = fdtProject;
            Operation = UserAccountOperationEnum.ChannelFunctions;
        }

        protected override bool IsExecutable
        {
            get
            {
                IProjectService projectService = ProjectService;
                if (!projectService.IsValidOperationContext(OperationContextEnum.DtmView))
                {
                    return false;
                }
                IProjectNode activeNode = projectService.ActiveNode;
                if (activeNode == null)
                {
                    return false;
                }
                // FDT2 list items are rejected before the type check, so an Fdt2Gateway passes
                // only when its list item is not an IFdt2DTMListItem.
                if (activeNode.ListItem is IFdt2DTMListItem)
                {
                    return false;
                }
                if (_fdtProject.ActiveNode == null)
                {
                    return false;
                }

                // The installed check reads the FDT project's active node, which is a different
                // object from the project service's active node checked above.
                if (_fdtProject.ActiveNode.IsDtmNotInstalled)
                {
                    return false;
                }
                DtmCategory dtmType = activeNode.ListItem.DTMTypeInfo.DTMType;
                return (dtmType == DtmCategory.Fdt1 || dtmType == DtmCategory.Fdt2Gateway);
            }
        }

        public override void Execute(EventArgs eventArgs)
        {
            IProjectNode activeNode = base.ProjectService.ActiveNode;
            if (activeNode == null)
            {
                return;
            }
            // The proxy is disposed once ShowDialog returns, so the view model must not keep using
            // it after that point.
            using (IDTMProxy dtmProxy = base.OpenDTMProxy(activeNode))
            {
                string dtmMenuTemplate = _dtmMenuTemplateBuilder.DTMMenuTemplate;
                // The view model is looked up by this name key and must be initialized before
                // ShowDialog is called.
                IDialogViewModel vm = ServiceLocator.Current.GetInstance<IDialogViewModel>("DTMChannelDisplayWindow");
                vm.Initialize(dtmMenuTemplate, _dtmCatalogueService.Catalogue, dtmProxy, _baseAppEnvironmentGui, activeNode.ListItem.DTMID);
                _dialogService.ShowDialog(vm);
            }
        }
    }
}
