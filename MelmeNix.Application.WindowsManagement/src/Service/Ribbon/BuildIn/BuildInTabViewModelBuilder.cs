/*
 * Provides the factory methods that derived built-in tab builders use to create ribbon tab, group
 * and item view models. Each factory looks up its visible text through LocalizeService, turns icon
 * URI strings into ImageSource objects through ImageUtility, and copies the automation id, key tip
 * and orientation group onto the result. Most button-like items go through one of two private
 * SetButtonsCommandProperties overloads. One serves command buttons, check boxes and state buttons
 * and also assigns the command; the other serves menu buttons, which take no command. The
 * tooltip-adapter button sets its properties inline instead.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

using MelmeNix.Application.WindowsManagement.Util;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels;
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels.Adapters;

namespace MelmeNix.Application.WindowsManagement.Service.Ribbon.BuildIn
{
    /// <summary>
    /// Derived tab builders use these helpers. The only state held here is the localisation
    /// service.
    /// </summary>
    public abstract class BuildInTabViewModelBuilder
    {
        protected BuildInTabViewModelBuilder(ILocalizeService localizeService)
        {
            LocalizeService = localizeService;
        }

        /// <summary>
        /// Because the setter is private, this is assigned only in the constructor. Derived
        /// builders can read it but cannot replace it.
        /// </summary>
        protected ILocalizeService LocalizeService
        {
            get;
            private set;
        }

        /// <summary>
        /// tabName goes to the view model constructor. The visible Label is looked up by
        /// labelResToken in the String resource category, and automationId and keyAccessTip are
        /// copied as given.
        /// </summary>
        protected RibbonTabViewModel CreateTabViewModel(string tabName, string labelResToken, string automationId, string keyAccessTip)
        {    
            RibbonTabViewModel result = new RibbonTabViewModel(tabName);
            result.Label = LocalizeService.GetLocalizedStringByKey(ResourceCategory.String, labelResToken);
            result.AutomationId = automationId;
            result.KeyAccessTip = keyAccessTip;
            return result;
        }

        /// <summary>
        /// Groups get a label and two icons but no automation id or key tip. Each URI string is
        /// passed to CreateImageSource separately.
        /// </summary>
        protected RibbonGroupViewModel CreateGroupViewModel(string groupName, string labelResToken, string smallIconUri, string largeIconUri)
        {
            RibbonGroupViewModel result = new RibbonGroupViewModel(groupName);
            result.Label = LocalizeService.GetLocalizedStringByKey(ResourceCategory.String, labelResToken);
            result.SmallIcon = CreateImageSource(smallIconUri);
            result.LargeIcon = CreateImageSource(largeIconUri);
            return result;
        }

        /// <summary>
        /// Builds a plain command button. It is constructed with only its name, then receives its
        /// caption, tooltip, icons, command and orientation group from the nine-argument
        /// SetButtonsCommandProperties.
        /// </summary>
        protected RibbonGroupItemViewModel CreateButtonViewModel(
            string buttonName,
            string labelResToken,
            string automationId,
            string keyAccessTip,
            string tooltipContentToken,
            string smallIconUri,
            string largeIconUri,          
            ICommand command,
            string orientationGroup)
        {
            RibbonButtonViewModel result = new RibbonButtonViewModel(buttonName);

            this.SetButtonsCommandProperties(result, labelResToken, automationId, keyAccessTip, tooltipContentToken, smallIconUri, largeIconUri, command, orientationGroup);

            return result;
        }

        /// <summary>
        /// bindingElement and bindingProperty go to the check box constructor. The remaining
        /// properties are set the same way as for a plain button, because this call matches the
        /// helper that takes a RibbonButtonViewModel.
        /// </summary>
        protected RibbonCheckBoxViewModel CreateCheckBoxViewModel(
            string buttonName,
            FrameworkElement bindingElement,
            DependencyProperty bindingProperty,
            string labelResToken,
            string automationId,
            string keyAccessTip,
            string tooltipContentToken,
            string smallIconUri,
            string largeIconUri,
            ICommand command,
            string orientationGroup)
        {
            RibbonCheckBoxViewModel result = new RibbonCheckBoxViewModel(buttonName, bindingElement, bindingProperty);
            this.SetButtonsCommandProperties(result, labelResToken, automationId, keyAccessTip, tooltipContentToken, smallIconUri, largeIconUri, command, orientationGroup);
            return result;
        }

        protected RibbonGroupItemViewModel CreateButtonViewModel(
            string buttonName,
            IButtonEnableStateAdapter enableStateAdapter,
            string labelResToken,
            string automationId,
            string keyAccessTip,
            string tooltipContentToken,
            string smallIconUri,
            string largeIconUri,
            ICommand command,
            string orientationGroup)
        { 
            // Here use this constructor for not binded with any controls
            RibbonButtonViewModel result = new RibbonButtonViewModel(buttonName, enableStateAdapter);
            this.SetButtonsCommandProperties(result, labelResToken, automationId, keyAccessTip, tooltipContentToken, smallIconUri, largeIconUri, command, orientationGroup);   
            return result;
        }

        /// <summary>
        /// Unlike the other button factories, this one takes no tooltipContentToken and never sets
        /// TooltipContent. The ITooltipAdapter goes to the constructor instead. It has the same
        /// parameter count as the first CreateButtonViewModel, so a literal null as the second
        /// argument matches both overloads and does not compile.
        /// </summary>
        protected RibbonGroupItemViewModel CreateButtonViewModel(
            string buttonName,
            ITooltipAdapter tooltipAdapter,
            string labelResToken,
            string automationId,
            string keyAccessTip,
            string smallIconUri,
            string largeIconUri,
            ICommand command,
            string orientationGroup)
        {
            // Here use this constructor for not binded with any controls
            RibbonButtonViewModel result = new RibbonButtonViewModel(buttonName, tooltipAdapter);
            // The properties are assigned inline because SetButtonsCommandProperties would also
            // set TooltipContent from a token, and this overload has no such token.
            result.Caption = this.GetLocalizedString(labelResToken);
            result.AutomationId = automationId;
            result.KeyAccessTip = keyAccessTip;
            result.TooltipHeader = result.Caption;
            result.SmallIcon = CreateImageSource(smallIconUri);
            result.LargeIcon = CreateImageSource(largeIconUri);
            result.Command = command;
            result.OrientationGroupId = orientationGroup;

            return result;
        }

        /// <summary>
        /// Forwards to the full overload with a null check-state adapter. All other arguments pass
        /// through in the same order.
        /// </summary>
        protected RibbonGroupItemViewModel CreateStateButtonViewModel(
            string buttonName,
            IButtonEnableStateAdapter enableStateAdapter,
            string labelResToken,
            string automationId,
            string keyAccessTip,
            string tooltipContentToken,
            string smallIconUri,
            string largeIconUri,
            ICommand command,
            string orientationGroup)
        {
            return this.CreateStateButtonViewModel(
                buttonName,
                enableStateAdapter,
                null,
                labelResToken,
                automationId,
                keyAccessTip,
                tooltipContentToken,
                smallIconUri,
                largeIconUri,
                command,
                orientationGroup);
        }

        protected RibbonGroupItemViewModel CreateStateButtonViewModel(
            string buttonName,
            IButtonEnableStateAdapter enableStateAdapter,
            IButtonCheckStateAdapter checkStateAdapter,
            string labelResToken,
            string automationId,
            string keyAccessTip,
            string tooltipContentToken,
            string smallIconUri,
            string largeIconUri,
            ICommand command,
            string orientationGroup)
        {
            RibbonStateButtonViewModel result = new RibbonStateButtonViewModel(buttonName, enableStateAdapter, checkStateAdapter);
            this.SetButtonsCommandProperties(result, labelResToken, automationId, keyAccessTip, tooltipContentToken, smallIconUri, largeIconUri, command, orientationGroup);
            
            return result;
        }

        /// <summary>
        /// No ICommand is taken here. The constructor receives menuAdapter before
        /// enableStateAdapter, the reverse of this method's parameter order, and the eight-argument
        /// helper sets everything except a command.
        /// </summary>
        protected RibbonGroupItemViewModel CreateMenuButtonViewModel(
            string buttonName,
            IButtonEnableStateAdapter enableStateAdapter,
            IRibbonMenuAdapter menuAdapter,
            string labelResToken,
            string automationId,
            string keyAccessTip,
            string tooltipContentToken,
            string smallIconUri,
            string largeIconUri,
            string orientationGroup)
        {
            RibbonMenuButtonViewModel result = new RibbonMenuButtonViewModel(buttonName, menuAdapter, enableStateAdapter);
            this.SetButtonsCommandProperties(result, labelResToken, automationId, keyAccessTip, tooltipContentToken, smallIconUri, largeIconUri, orientationGroup);

            return result;
        }

        /// <summary>
        /// Static and uses no instance state. Every icon string in this class passes through here
        /// to ImageUtility.
        /// </summary>
        protected static ImageSource CreateImageSource(string uriSourceString)
        {
            return ImageUtility.CreateImageSource(uriSourceString);
        }

        // 获取本地化资源
        protected string GetLocalizedString(string resToken, ResourceCategory resourceCategory = ResourceCategory.String)
        {
            // Defaults to the String category, the same category that CreateTabViewModel and
            // CreateGroupViewModel pass explicitly. Callers can request a different category.
            return LocalizeService.GetLocalizedStringByKey(resourceCategory, resToken);
        }

        /// <summary>
        /// This menu-button variant matches the command variant except that there is no command to
        /// assign.
        /// </summary>
        private void SetButtonsCommandProperties(
            RibbonMenuButtonViewModel ribbonButton,
            string labelResToken,
            string automationId,
            string keyAccessTip,
            string tooltipContentToken,
            string smallIconUri,
            string largeIconUri,
            string orientationGroup)
        {
            ribbonButton.Caption = this.GetLocalizedString(labelResToken);
            ribbonButton.AutomationId = automationId;
            ribbonButton.KeyAccessTip = keyAccessTip;
            ribbonButton.TooltipHeader = ribbonButton.Caption;
            ribbonButton.TooltipContent = GetLocalizedString(tooltipContentToken);
            ribbonButton.SmallIcon = CreateImageSource(smallIconUri);
            ribbonButton.LargeIcon = CreateImageSource(largeIconUri);
            ribbonButton.OrientationGroupId = orientationGroup;        
        }

        /// <summary>
        /// Shared by plain buttons, check boxes and state buttons. Caption must be assigned before
        /// TooltipHeader because the header reads Caption back; swapping the two lines would give
        /// the header the previous caption value. TooltipContent is looked up in the same default
        /// String category as the caption.
        /// </summary>
        private void SetButtonsCommandProperties(
            RibbonButtonViewModel ribbonButton,
            string labelResToken,
            string automationId,
            string keyAccessTip,
            string tooltipContentToken,
            string smallIconUri,
            string largeIconUri,
            ICommand command,
            string orientationGroup)
        {
            ribbonButton.Caption = this.GetLocalizedString(labelResToken);
            ribbonButton.AutomationId = automationId;
            ribbonButton.KeyAccessTip = keyAccessTip;
            ribbonButton.TooltipHeader = ribbonButton.Caption;
            ribbonButton.TooltipContent = GetLocalizedString(tooltipContentToken);

            ribbonButton.SmallIcon = CreateImageSource(smallIconUri);
            ribbonButton.LargeIcon = CreateImageSource(largeIconUri);
            ribbonButton.Command = command;
            ribbonButton.OrientationGroupId = orientationGroup;
        }
    }
}
