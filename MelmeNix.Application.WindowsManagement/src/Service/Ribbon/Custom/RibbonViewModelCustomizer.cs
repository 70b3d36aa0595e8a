using System;
using System.Collections.Generic;
using System.Linq;
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels;
using System.ComponentModel.Composition;
using MelmeNix.Application.OEMInterfaces;
using MelmeNix.Application.WindowsManagement.Util;
using System.Windows;
using MelmeNix.Application.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows.Input;

namespace MelmeNix.Application.WindowsManagement.Service.Ribbon.Custom
{
    /// <summary>
    /// This class is used to customize ribbon for a plugin.
    /// </summary>
    [Export(typeof(IRibbonViewModelCustomizer))]
    class RibbonViewModelCustomizer : IRibbonViewModelCustomizer
    {
        #region Private Members

        private readonly ILog4NetService _log4NetService;

        #endregion

        #region Cosntructors

        [ImportingConstructor]
        public RibbonViewModelCustomizer(ILog4NetService log4NetService)
        {
            _log4NetService = log4NetService;
        }

        #endregion

        #region IRibbonViewModelCustomizer Implementation

        /// <summary>
        /// This method is used to update content of ribbon view model by the specified ribbon plugins.
        /// </summary>
        /// <param name="ribbonControlViewModel"></param>
        /// <param name="ribbonPlugins"></param>
        public void Update(RibbonControlViewModel ribbonControlViewModel, IEnumerable<IRibbonPlugin> ribbonPlugins)
        {
            #region Cases for Exception

            if (ribbonControlViewModel == null)
                throw new ArgumentNullException("ribbonControlViewModel");
            // A null plugin list is treated as nothing to apply, while a null view model is a
            // caller error.
            if (ribbonPlugins == null)
                return;

            #endregion

            // Plugins are applied in enumeration order, so a later plugin finds the tabs, groups
            // and items an earlier one added and updates them instead of adding duplicates.
            foreach (var item in ribbonPlugins)
            {
                Update(ribbonControlViewModel, item);
            }
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// This method is used to update content of ribbon view model by specified plugin.
        /// </summary>
        /// <param name="ribbonControlViewModel"></param>
        /// <param name="ribbonPlugin"></param>
        private void Update(RibbonControlViewModel ribbonControlViewModel, IRibbonPlugin ribbonPlugin)
        {
            try
            {
                string json = ribbonPlugin.GetRibbonConfig();
                if (string.IsNullOrWhiteSpace(json))
                    throw new RibbonConfigParsingException(string.Format("The ribbon config json of plugin '{0}' can't be null, empty or blank.", ribbonPlugin.Name));

                // JObject.Parse throws on malformed text or when the root is not an object; the
                // catch below turns that into a logged error for this plugin only.
                JObject jsonObj = JObject.Parse(json);

                var tabsJArray = jsonObj.GetValue(Constants.RibbonConfigPropertyNames.Tabs) as JArray;
                if (tabsJArray == null)
                    throw new RibbonConfigParsingException(string.Format("The ribbon config json of plugin '{0}' doesn't contain '{1}' property.",
                        ribbonPlugin.Name, Constants.RibbonConfigPropertyNames.Tabs));

                foreach (var item in tabsJArray)
                {
                    // Entries that are not JSON objects are skipped without error; the same rule
                    // holds for groups, items and orientation groups below.
                    JObject tabJObject = item as JObject;
                    if (tabJObject == null)
                        continue;

                    var tabName = tabJObject.Value<string>(Constants.RibbonConfigPropertyNames.Name);
                    if (string.IsNullOrWhiteSpace(tabName))
                        throw new RibbonConfigParsingException(string.Format("Invalid ribbon config json of plugin '{0}'. The '{1}' property of each ribbon tab is mandatory.",
                            ribbonPlugin.Name, Constants.RibbonConfigPropertyNames.Name));

                    // Tabs are matched by exact, case-sensitive name; only the first match is
                    // used.
                    var tabViewModel = ribbonControlViewModel.Tabs.FirstOrDefault(item1 => item1.Name == tabName);
                    //The tab doesn't exist, and then we need create the tab for it.
                    if (tabViewModel == null)
                    {
                        AddTabViewModel(ribbonControlViewModel, tabJObject, ribbonPlugin);
                    }
                    //The tab exists already, and then we just update the existent tab with config of ribbon plugin.
                    else
                    {
                        UpdateTabViewModel(tabViewModel, tabJObject, ribbonPlugin);
                    }
                }

            }
            catch (Exception ex)
            {
                var message = string.Format("Failed to customize ribbon for plugin '{0}'. Error message: {1}", ribbonPlugin.Name, ex.Message);
                _log4NetService.LogError(this, message);

            }

        }

        /// <summary>
        /// This method is used to add a ribbon tab view model for current ribbon plugin.
        /// </summary>
        /// <param name="ribbonControlViewModel"></param>
        /// <param name="tabConfigJObject"></param>
        /// <param name="ribbonPlugin"></param>
        private void AddTabViewModel(RibbonControlViewModel ribbonControlViewModel, JObject tabConfigJObject, IRibbonPlugin ribbonPlugin)
        {
            //Create new tab view model.
            var tabViewModel = CreateRibbonTabViewModel(tabConfigJObject, ribbonPlugin);

            //Get the tab group configurations and then creates ribbon tab group view model.
            var tabGroupJArray = tabConfigJObject.GetValue(Constants.RibbonConfigPropertyNames.Groups) as JArray;
            if (tabGroupJArray != null)
            {
                foreach (var groupJToken in tabGroupJArray)
                {
                    JObject groupObj = groupJToken as JObject;
                    if (groupObj == null)
                        continue;

                    if (string.IsNullOrWhiteSpace(groupObj.Value<string>(Constants.RibbonConfigPropertyNames.Name)))
                        throw new RibbonConfigParsingException(string.Format("Invalid ribbon config json of plugin '{0}'. The '{1}' property of each ribbon tab group is mandatory.",
                            ribbonPlugin.Name, Constants.RibbonConfigPropertyNames.Name));

                    AddGroupViewModel(tabViewModel, groupObj, ribbonPlugin);
                }
            }

            // The tab is added only after all its groups are built, so a config error inside a
            // group leaves no partly filled tab behind.
            ribbonControlViewModel.Tabs.Add(tabViewModel);
        }

        /// <summary>
        /// This method is used to creates ribbon configview model.
        /// </summary>
        /// <param name="tabConfigJObject"></param>
        /// <param name="ribbonPlugin"></param>
        /// <returns></returns>
        private static RibbonTabViewModel CreateRibbonTabViewModel(JObject tabConfigJObject, IRibbonPlugin ribbonPlugin)
        {
            var tabName = tabConfigJObject.Value<string>(Constants.RibbonConfigPropertyNames.Name);
            if (string.IsNullOrWhiteSpace(tabName))
                throw new RibbonConfigParsingException(string.Format("Invalid ribbon config json of plugin '{0}'. The '{1}' property of each ribbon tab is mandatory.",
                    ribbonPlugin.Name, Constants.RibbonConfigPropertyNames.Name));

            //Create a new tab view model.
            var tabViewModel = new RibbonTabViewModel(tabName);

            //This property shouldn't be null
            var labelResToken = tabConfigJObject.Value<string>(Constants.RibbonConfigPropertyNames.LabelResToken);
            if (string.IsNullOrWhiteSpace(labelResToken))
                throw new RibbonConfigParsingException(string.Format("Invalid ribbon config json of plugin '{0}'. The '{1}' property of new ribbon tab is mandatory.",
                    ribbonPlugin.Name, Constants.RibbonConfigPropertyNames.LabelResToken));
            tabViewModel.Label = ribbonPlugin.GetLocalizedString(labelResToken);

            var automationId = tabConfigJObject.Value<string>(Constants.RibbonConfigPropertyNames.AutomationId);
            if (!string.IsNullOrWhiteSpace(automationId))
                tabViewModel.AutomationId = automationId;

            var keyAccessTip = tabConfigJObject.Value<string>(Constants.RibbonConfigPropertyNames.KeyAccessTip);
            if (!string.IsNullOrWhiteSpace(keyAccessTip))
                tabViewModel.KeyAccessTip = keyAccessTip;

            // Any non-blank value other than "true" in any letter case, such as "yes" or "1", sets
            // the tab hidden; a blank or missing value keeps the default.
            var visible = tabConfigJObject.Value<string>(Constants.RibbonConfigPropertyNames.Visible);
            if (!string.IsNullOrWhiteSpace(visible))
                tabViewModel.Visible = visible.Equals("true", StringComparison.OrdinalIgnoreCase);

            var cutomStyle = tabConfigJObject.Value<string>(Constants.RibbonConfigPropertyNames.CustomStyle);
            // Assigned even when missing, so the style becomes null rather than keeping any
            // earlier value.
            tabViewModel.CustomStyle = cutomStyle;

            return tabViewModel;
        }

        /// <summary>
        /// This method is used to update tab with config of ribbon plugin.
        /// </summary>
        /// <param name="ribbonTabViewModel"></param>
        /// <param name="tabConfigJObject"></param>
        /// <param name="ribbonPlugin"></param>
        private void UpdateTabViewModel(RibbonTabViewModel ribbonTabViewModel, JObject tabConfigJObject, IRibbonPlugin ribbonPlugin)
        {
            //In this time, we just update the "Visible" property.
            var visible = tabConfigJObject.Value<string>(Constants.RibbonConfigPropertyNames.Visible);
            if (!string.IsNullOrWhiteSpace(visible))
                ribbonTabViewModel.Visible = visible.Equals("true", StringComparison.OrdinalIgnoreCase);

            //Work for ribbon tab group.
            var tabGroupJArray = tabConfigJObject.GetValue(Constants.RibbonConfigPropertyNames.Groups) as JArray;
            if (tabGroupJArray == null)
                return;

            foreach (var item in tabGroupJArray)
            {
                JObject groupObj = item as JObject;
                if (groupObj == null)
                    continue;

                var tabGroupName = groupObj.Value<string>(Constants.RibbonConfigPropertyNames.Name);
                if (string.IsNullOrWhiteSpace(tabGroupName))
                    throw new RibbonConfigParsingException(string.Format("Invalid ribbon config json of plugin '{0}'. The '{1}' property of ribbon tab group is mandatory.",
                        ribbonPlugin.Name, Constants.RibbonConfigPropertyNames.Name));

                // Groups are matched by exact, case-sensitive name within this tab only.
                var tabGroupViewModel = ribbonTabViewModel.Groups.FirstOrDefault(item1 => (item1.Name == tabGroupName));
                //Group doesn't exist, and then we need create new group for ribbon tab.
                if (tabGroupViewModel == null)
                {
                    AddGroupViewModel(ribbonTabViewModel, groupObj, ribbonPlugin);
                }

                //Group has already existed, and then we just update the group.
                else
                {
                    UpdateGroupViewModel(tabGroupViewModel, groupObj, ribbonPlugin);
                }
            }//foreach tab group end.

        }

        /// <summary>
        /// This method is used to add ribbon tab group view model for ribbon plugin.
        /// </summary>
        /// <param name="ribbonTabViewModel"></param>
        /// <param name="groupConfigJObject"></param>
        /// <param name="ribbonPlugin"></param>
        private void AddGroupViewModel(RibbonTabViewModel ribbonTabViewModel, JObject groupConfigJObject, IRibbonPlugin ribbonPlugin)
        {
            //Create a new ribbon tab group view model.
            var groupName = groupConfigJObject.Value<string>(Constants.RibbonConfigPropertyNames.Name);
            if (string.IsNullOrWhiteSpace(groupName))
                throw new RibbonConfigParsingException(string.Format("Invalid ribbon config json of plugin '{0}'. The '{1}' property of ribbon tab group is mandatory.",
                    ribbonPlugin.Name, Constants.RibbonConfigPropertyNames.Name));
            var tabGroupViewModel = CreateRibbonGroupViewModel(groupName, groupConfigJObject, ribbonPlugin);

            //Group item configurations.
            var tabGroupItemJArray = groupConfigJObject.GetValue(Constants.RibbonConfigPropertyNames.GroupItems) as JArray;
            // With no item array the method returns before the final add, so the group is never
            // attached to the tab.
            if (tabGroupItemJArray == null)
                return;

            // Counts every object entry, including items whose type is not a button and so added
            // nothing.
            int groupItemCount = 0;
            foreach (var item in tabGroupItemJArray)
            {
                JObject groupItemObj = item as JObject;
                if (groupItemObj == null)
                    continue;

                AddGroupItemViewModel(tabGroupViewModel, groupItemObj, ribbonPlugin);
                groupItemCount++;
            }

            //If there is no items in tab group. We don't display this tab group in at all, this will result to problem.
            if (groupItemCount == 0)
                return;

            //Group orientation configurations.
            var groupOrientationJArray = groupConfigJObject.GetValue(Constants.RibbonConfigPropertyNames.OrientationGroups) as JArray;
            //If "orientationGroups" property doesn't exist, and then we add a default one.
            if (groupOrientationJArray == null || groupOrientationJArray.Count == 0)
            {
                // Without configured orientation groups every item goes into one horizontal group
                // with no separator, named "Default".
                var orientationGroup = new RibbonGroupOrientationGroup("Default", GroupChildrenOrientation.Horizontal, false);
                tabGroupViewModel.OrientationGroups.Add(orientationGroup);
            }
            //Ohterwise we will add created orientation groups to list.
            else
            {
                foreach (var item in groupOrientationJArray)
                {
                    JObject orientationGroupObj = item as JObject;
                    if (orientationGroupObj == null)
                        continue;

                    // The group name is passed in but CreateOrientationGroup takes the id only
                    // from the orientation entry.
                    var orientationGroup = CreateOrientationGroup(groupName, orientationGroupObj);
                    tabGroupViewModel.OrientationGroups.Add(orientationGroup);
                }
            }

            // Attached last, so a failure in any item or orientation group leaves the tab without
            // a half-built group.
            ribbonTabViewModel.Groups.Add(tabGroupViewModel);
        }

        /// <summary>
        /// This method is used to create an instance of RibbonGroupViewModel.
        /// </summary>
        /// <param name="groupName"></param>
        /// <param name="groupConfigJObject"></param>
        /// <param name="ribbonPlugin"></param>
        /// <returns></returns>
        private static RibbonGroupViewModel CreateRibbonGroupViewModel(string groupName, JObject groupConfigJObject, IRibbonPlugin ribbonPlugin)
        {
            //Create a new ribbon tab group view model.
            var tabGroupViewModel = new RibbonGroupViewModel(groupName);

            var priority = groupConfigJObject.Value<int>(Constants.RibbonConfigPropertyNames.GroupPriority);
            tabGroupViewModel.Priority = priority;

            //This property can be null.
            var labelResToken = groupConfigJObject.Value<string>(Constants.RibbonConfigPropertyNames.LabelResToken);
            //If the label res token is null, then it means that we don't want to display label for this tab group.
            if (string.IsNullOrWhiteSpace(labelResToken))
                tabGroupViewModel.Label = string.Empty;
            else
                tabGroupViewModel.Label = ribbonPlugin.GetLocalizedString(labelResToken);

            //small icon property can be null.
            var smallIconPath = groupConfigJObject.Value<string>(Constants.RibbonConfigPropertyNames.SmallIcon);
            // Only null is skipped here; an empty or blank path is still handed to the image
            // utility, unlike the button icons which skip blank paths.
            if (smallIconPath != null)
                tabGroupViewModel.SmallIcon = ImageUtility.CreateImageSource(smallIconPath);

            //large icon can be null
            var largeIconPath = groupConfigJObject.Value<string>(Constants.RibbonConfigPropertyNames.LargeIcon);
            if (largeIconPath != null)
                tabGroupViewModel.LargeIcon = ImageUtility.CreateImageSource(largeIconPath);

            var cutomStyle = groupConfigJObject.Value<string>(Constants.RibbonConfigPropertyNames.CustomStyle);
            tabGroupViewModel.CustomStyle = cutomStyle;

            return tabGroupViewModel;

        }

        /// <summary>
        /// This method is used to update ribbon tab group.
        /// </summary>
        /// <param name="tabGroupViewModel"></param>
        /// <param name="groupConfigJObject"></param>
        /// <param name="ribbonPlugin"></param>
        private void UpdateGroupViewModel(RibbonGroupViewModel tabGroupViewModel, JObject groupConfigJObject, IRibbonPlugin ribbonPlugin)
        {
            //In this time. We just update the "Visible" property
            var visible = groupConfigJObject.Value<string>(Constants.RibbonConfigPropertyNames.Visible);
            if (!string.IsNullOrWhiteSpace(visible))
                tabGroupViewModel.Visible = visible.Equals("true", StringComparison.OrdinalIgnoreCase);

            //Work for tab group item.
            var tabGroupItemJArray = groupConfigJObject.GetValue(Constants.RibbonConfigPropertyNames.GroupItems) as JArray;
            if (tabGroupItemJArray == null)
                return;

            foreach (var item in tabGroupItemJArray)
            {
                JObject groupItemObj = item as JObject;
                if (groupItemObj == null)
                    continue;

                var groupItemName = groupItemObj.Value<string>(Constants.RibbonConfigPropertyNames.Name);
                if (string.IsNullOrWhiteSpace(groupItemName))
                    throw new RibbonConfigParsingException(string.Format("Invalid ribbon config json of plugin '{0}'. The '{1}' property of ribbon tab group item is mandatory.",
                        ribbonPlugin.Name, Constants.RibbonConfigPropertyNames.Name));

                // Items are matched by exact, case-sensitive name within this group only.
                var tabGroupItemViewModel = tabGroupViewModel.GroupItems.FirstOrDefault(item1 => item1.Name == groupItemName);
                //The group item doesn't exist in current ribbon tab group, and then we need create a group item for it.
                if (tabGroupItemViewModel == null)
                {
                    AddGroupItemViewModel(tabGroupViewModel, groupItemObj, ribbonPlugin);
                }
                else
                {
                    UpdateGroupItemViewModel(tabGroupItemViewModel, groupItemObj, ribbonPlugin);
                }
            }
        }

        /// <summary>
        /// This method is used to add ribbon group item.
        /// </summary>
        /// <param name="tabGroupViewModel"></param>
        /// <param name="groupItemJObject"></param>
        /// <param name="ribbonPlugin"></param>

        private void AddGroupItemViewModel(RibbonGroupViewModel tabGroupViewModel, JObject groupItemJObject, IRibbonPlugin ribbonPlugin)
        {
            //The group item type shouldn't be null
            var groupItemType = groupItemJObject.Value<string>(Constants.RibbonConfigPropertyNames.GroupItemType);
            if (string.IsNullOrWhiteSpace(groupItemType))
                throw new RibbonConfigParsingException(string.Format("Invalid ribbon config json of plugin '{0}'. The '{1}' property of new ribbon tab group item is mandatory.",
                           ribbonPlugin.Name, Constants.RibbonConfigPropertyNames.GroupItemType));

            var name = groupItemJObject.Value<string>(Constants.RibbonConfigPropertyNames.Name);
            if (string.IsNullOrWhiteSpace(name))
                throw new RibbonConfigParsingException(string.Format("Invalid ribbon config json of plugin '{0}'. The '{1}' property of ribbon tab group item is mandatory.",
                           ribbonPlugin.Name, Constants.RibbonConfigPropertyNames.Name));

            // Only the button type is built; any other type with a valid name is silently ignored.
            if (!string.Equals(groupItemType, Constants.RibbonConfigPropertyNames.ButtonType, StringComparison.OrdinalIgnoreCase))
                return;

            var ribbonButtonViewModel = CreateRibbonButtonViewModel(groupItemJObject, name, ribbonPlugin);
            tabGroupViewModel.GroupItems.Add(ribbonButtonViewModel);//This code is only for button.


        }

        /// <summary>
        /// This method is used to create a instance of RibbonButtonViewModel.
        /// </summary>
        /// <param name="groupItemJObject"></param>
        /// <param name="name"></param>
        /// <param name="ribbonPlugin"></param>
        /// <returns></returns>
        private static RibbonButtonViewModel CreateRibbonButtonViewModel(JObject groupItemJObject, string name, IRibbonPlugin ribbonPlugin)
        {
            // Bindings are fetched again for each button; the item name is the lookup key, so
            // every button name must have an entry or the whole plugin stops.
            var commandBindings = ribbonPlugin.GetCommandBindings();
            if (commandBindings == null)
                throw new InvalidCommandBindingsException(string.Format("The method 'GetCommandBindings' of plugin {0} shouldn't return null .", ribbonPlugin.Name));

            if (!commandBindings.ContainsKey(name))
                throw new InvalidCommandBindingsException(string.Format("Can't find command binding for group item {0}.", name));

            var command = commandBindings[name];

            var ribbonButtonViewModel = new RibbonButtonViewModel(name);

            //Label for button
            var labelResToken = groupItemJObject.Value<string>(Constants.RibbonConfigPropertyNames.LabelResToken);
            // Checked after the command lookup, so a missing binding is reported before a missing
            // label.
            if (string.IsNullOrWhiteSpace(labelResToken))
                throw new RibbonConfigParsingException(string.Format("Invalid ribbon config json of plugin '{0}'. The '{1}' property of new ribbon tab group item (e.g. Button) is mandatory.",
                    ribbonPlugin.Name, Constants.RibbonConfigPropertyNames.LabelResToken));
            ribbonButtonViewModel.Caption = ribbonPlugin.GetLocalizedString(labelResToken);

            //Automation id
            var automationId = groupItemJObject.Value<string>(Constants.RibbonConfigPropertyNames.AutomationId);
            if (!string.IsNullOrWhiteSpace(automationId))
                ribbonButtonViewModel.AutomationId = automationId;

            //Tooltip for button
            var tooltipResToken = groupItemJObject.Value<string>(Constants.RibbonConfigPropertyNames.TooltipResToken);
            if (!string.IsNullOrWhiteSpace(tooltipResToken))
            {
                ribbonButtonViewModel.TooltipHeader = ribbonButtonViewModel.Caption;
                ribbonButtonViewModel.TooltipContent = ribbonPlugin.GetLocalizedString(tooltipResToken);
            }

            //Key access tip for Button
            var keyAccessTip = groupItemJObject.Value<string>(Constants.RibbonConfigPropertyNames.KeyAccessTip);
            if (!string.IsNullOrWhiteSpace(keyAccessTip))
                ribbonButtonViewModel.KeyAccessTip = keyAccessTip;

            //Small icon for Button
            var smallIconPath = groupItemJObject.Value<string>(Constants.RibbonConfigPropertyNames.SmallIcon);
            if (!string.IsNullOrWhiteSpace(smallIconPath))
                ribbonButtonViewModel.SmallIcon = ImageUtility.CreateImageSource(smallIconPath);

            //Large icon for Button
            var largeIconPath = groupItemJObject.Value<string>(Constants.RibbonConfigPropertyNames.LargeIcon);
            if (!string.IsNullOrWhiteSpace(largeIconPath))
                ribbonButtonViewModel.LargeIcon = ImageUtility.CreateImageSource(largeIconPath);

            //Orientation Group for Button
            var associatedOrientationGroup = groupItemJObject.Value<string>(Constants.RibbonConfigPropertyNames.AssociatedOrientationGroup);
            // The id should match an orientation group id of the same group; it is stored as given
            // and not checked here.
            if (!string.IsNullOrWhiteSpace(associatedOrientationGroup))
                ribbonButtonViewModel.OrientationGroupId = associatedOrientationGroup;

            // Assigned even when missing, so a null style is stored.
            var customStyle = groupItemJObject.Value<string>(Constants.RibbonConfigPropertyNames.CustomStyle);
            ribbonButtonViewModel.CustomStyle = customStyle;

            //Command for ribbon button
            ribbonButtonViewModel.Command = command;

            return ribbonButtonViewModel;
        }

        /// <summary>
        /// This method is used to update ribbon tab group item.
        /// </summary>
        /// <param name="tabGroupItemViewModel"></param>
        /// <param name="groupItemJObject"></param>
        /// <param name="ribbonPlugin"></param>
        private void UpdateGroupItemViewModel(RibbonGroupItemViewModel tabGroupItemViewModel, JObject groupItemJObject, IRibbonPlugin ribbonPlugin)
        {
            //Visible
            var visible = groupItemJObject.Value<string>(Constants.RibbonConfigPropertyNames.Visible);
            if (!string.IsNullOrWhiteSpace(visible))
                tabGroupItemViewModel.Visible = string.Equals(visible, "true", StringComparison.OrdinalIgnoreCase);

            //Label
            var labelResToken = groupItemJObject.Value<string>(Constants.RibbonConfigPropertyNames.LabelResToken);
            // A new label also replaces the tooltip header so both stay equal; a blank token keeps
            // the old caption and header.
            if (!string.IsNullOrWhiteSpace(labelResToken))
            {
                tabGroupItemViewModel.Caption = ribbonPlugin.GetLocalizedString(labelResToken);
                tabGroupItemViewModel.TooltipHeader = tabGroupItemViewModel.Caption;
            }


            var tooltipResToken = groupItemJObject.Value<string>(Constants.RibbonConfigPropertyNames.TooltipResToken);
            // The tooltip text changes only when a token is given; the command, automation id, key
            // tip and orientation group of an existing item are never updated.
            if (!string.IsNullOrWhiteSpace(tooltipResToken))
            {
                tabGroupItemViewModel.TooltipContent = ribbonPlugin.GetLocalizedString(tooltipResToken);
            }

            //Small icon
            var smallIconPath = groupItemJObject.Value<string>(Constants.RibbonConfigPropertyNames.SmallIcon);
            if (!string.IsNullOrWhiteSpace(smallIconPath))
                tabGroupItemViewModel.SmallIcon = ImageUtility.CreateImageSource(smallIconPath);

            //Large icon
            var largeIconPath = groupItemJObject.Value<string>(Constants.RibbonConfigPropertyNames.LargeIcon);
            if (!string.IsNullOrWhiteSpace(largeIconPath))
                tabGroupItemViewModel.LargeIcon = ImageUtility.CreateImageSource(largeIconPath);
        }

        /// <summary>
        /// This method is used to create an instance of RibbonGroupOrientationGroup.
        /// </summary>
        /// <param name="groupName"></param>
        /// <param name="orientationGroupJObject"></param>
        /// <returns></returns>
        private RibbonGroupOrientationGroup CreateOrientationGroup(string groupName, JObject orientationGroupJObject)
        {
            var orientationGroupId = orientationGroupJObject.Value<string>(Constants.RibbonConfigPropertyNames.OrientationGroupId);
            // Unlike the other checks, a whitespace-only id is accepted here; only null or empty
            // is rejected.
            if (string.IsNullOrEmpty(orientationGroupId))
                throw new RibbonConfigParsingException(string.Format("Invalid ribbon config json. The '{0}' property of orientation group is mandatory.", Constants.RibbonConfigPropertyNames.OrientationGroupId));

            var orientationGroup = new RibbonGroupOrientationGroup(orientationGroupId);

            //Orientation of children control of child panel.
            var orientation = orientationGroupJObject.Value<string>(Constants.RibbonConfigPropertyNames.Orientation);
            if (string.Equals(orientation, "horizontal", StringComparison.OrdinalIgnoreCase))
                orientationGroup.Orientation = GroupChildrenOrientation.Horizontal;
            else if (string.Equals(orientation, "vertical", StringComparison.OrdinalIgnoreCase))
                orientationGroup.Orientation = GroupChildrenOrientation.Vertical;

            //Whether or not to add separator before this orientation group.
            var separateWithPrevious = orientationGroupJObject.Value<string>(Constants.RibbonConfigPropertyNames.SeparateWithPrevious);
            // Only "true" in any letter case adds the separator; any other value leaves the
            // default.
            if (string.Equals(separateWithPrevious, "true", StringComparison.OrdinalIgnoreCase))
                orientationGroup.SeparatorWithPrevious = true;

            var cutomStyle = orientationGroupJObject.Value<string>(Constants.RibbonConfigPropertyNames.CustomStyle);
            orientationGroup.CustomStyle = cutomStyle;

            return orientationGroup;
        }

        #endregion
    }
}
