/*
 * Produces the text of a DTM menu by reading an XML template from the resource bundle and
 * substituting localized captions and tooltips into its numbered placeholders. The DTMMenuTemplate
 * property runs the whole composition on every read, so nothing is cached between calls. Captions
 * for the main device actions come from the injected localize service using fully qualified keys.
 * The remaining captions and all tooltips come from the token bundle's resource manager.
 */
using MelmeNix.Application.Resources;
using MelmeNix.Application.Services;
using System;
using System.ComponentModel.Composition;
using System.Text;

namespace MelmeNix.Application.Actions.Misc
{
    /// <summary>
    /// Exported through MEF under the builder interface, so consumers obtain it from the
    /// composition container rather than constructing it.
    /// </summary>
    [Export(typeof(IDTMMenuTemplateBuilder))]
    public class DTMMenuTemplateBuilder: IDTMMenuTemplateBuilder
    {
        /// <summary>
        /// Filled by MEF property injection after construction; it must be set before
        /// DTMMenuTemplate is read, otherwise the localized lookups throw a NullReferenceException.
        /// </summary>
        [Import]
        public Infrastructure.ILocalizeService LocalizeService { get; set; }


        /// <summary>
        /// Has no backing field: each get reloads the template and every string, so the result
        /// reflects what the resource lookups return at the time of that call.
        /// </summary>
        public string DTMMenuTemplate
        {
            get
            {
                return this.ComposeDTMMenuTemplate();
            }
        }

        /// <summary>
        /// The array index of each string is the placeholder number it replaces, so {0} in the
        /// template becomes the compare caption and {35} the network management tooltip.
        /// Renumbering entries here without changing the template in step puts text under the wrong
        /// menu item.
        /// </summary>
        private string ComposeDTMMenuTemplate()
        {
            var resourceManager = TokenBundle.ResourceManager;

            // The template is the format string for String.Format below, so literal braces in it
            // must be doubled, and a placeholder index of 36 or more makes the format call throw
            // FormatException.
            var template = resourceManager.GetXML(ResourceBundle.Namespace, "Config.DTMMenuTemplate.xml");

            // Sized to cover placeholders {0} through {35}; a slot left unassigned stays null,
            // which String.Format renders as an empty string.
            string[] parameters = new string[36];

            // Label_Text_Compare
            parameters[0] = LocalizeService.GetLocalizedStringByFullKey(ResourceKey + "DeviceAction_Text_Compare");
            // Label_ToolTip_Compare
            parameters[1] = resourceManager.GetString("Menu_ToolTip_Compare");
            // Label_Text_AdditionalFunctions
            parameters[2] = LocalizeService.GetLocalizedStringByFullKey(ResourceKey + "DeviceAction_Text_AdditionalFunctions");
            // Label_ToolTip_AdditionalFunctions
            parameters[3] = resourceManager.GetString("Menu_ToolTip_AdditionalFunctions");
            // Label_Text_AdjustSetValue
            parameters[4] = resourceManager.GetString("Menu_Text_AdjustSetValue");
            // Label_ToolTip_AdjustSetValue
            parameters[5] = resourceManager.GetString("Menu_ToolTip_AdjustSetValue");
            // Label_Text_AssetManagement
            parameters[6] = resourceManager.GetString("Menu_Text_AssetManagement");
            // Label_ToolTip_AssetManagement
            parameters[7] = resourceManager.GetString("Menu_ToolTip_AssetManagement");
            // Label_Text_AuditTrail
            parameters[8] = resourceManager.GetString("Menu_Text_AuditTrail");
            // Label_ToolTip_AuditTrail
            parameters[9] = resourceManager.GetString("Menu_ToolTip_AuditTrail");
            // Label_Text_Configuration
            parameters[10] = LocalizeService.GetLocalizedStringByFullKey(ResourceKey + "DeviceAction_Text_Configuration");
            // Label_ToolTip_Configuration
            parameters[11] = resourceManager.GetString("Menu_ToolTip_Configuration");
            // Label_Text_Diagnosis
            parameters[12] = LocalizeService.GetLocalizedStringByFullKey(ResourceKey + "DeviceAction_Text_Diagnosis");
            // Label_ToolTip_Diagnosis
            parameters[13] = resourceManager.GetString("Menu_ToolTip_Diagnosis");
            // Label_Text_Force
            parameters[14] = resourceManager.GetString("Menu_Text_Force");
            // Label_ToolTip_Force
            parameters[15] = resourceManager.GetString("Menu_ToolTip_Force");

            // Label_Text_Observe
            parameters[18] = LocalizeService.GetLocalizedStringByFullKey(ResourceKey + "DeviceAction_Text_Observe");
            // Label_ToolTip_Observe
            parameters[19] = resourceManager.GetString("Menu_ToolTip_Observe");
            // Label_Text_OfflineCompare
            parameters[20] = resourceManager.GetString("Menu_Text_OfflineCompare");
            // Label_ToolTip_OfflineCompare
            parameters[21] = resourceManager.GetString("Menu_ToolTip_OfflineCompare");
            // Label_Text_Parameterize
            parameters[22] = LocalizeService.GetLocalizedStringByFullKey(ResourceKey + "DeviceAction_Text_Parameterize");
            // Label_ToolTip_OfflineParameterize
            parameters[23] = resourceManager.GetString("Menu_ToolTip_OfflineParameterize");
            // Label_Text_OnlineCompare
            parameters[24] = resourceManager.GetString("Menu_Text_OnlineCompare");
            // Label_ToolTip_OnlineCompare
            parameters[25] = resourceManager.GetString("Menu_ToolTip_OnlineCompare");
            // Label_Text_ParameterizeOnline
            parameters[26] = LocalizeService.GetLocalizedStringByFullKey(ResourceKey + "DeviceAction_Text_ParameterizeOnline");
            // Label_ToolTip_OnlineParameterize
            parameters[27] = resourceManager.GetString("Menu_ToolTip_OnlineParameterize");
            // Label_Text_Identify
            parameters[28] = resourceManager.GetString("Menu_Text_Identify");
            // Label_ToolTip_Identify
            parameters[29] = resourceManager.GetString("Menu_ToolTip_Identify");
            // Label_Text_Calibration
            parameters[30] = resourceManager.GetString("Menu_Text_Calibration");
            // Label_ToolTip_Calibration
            parameters[31] = resourceManager.GetString("Menu_ToolTip_Calibration");
            // Label_Text_MainOperation
            parameters[32] = resourceManager.GetString("Menu_Text_MainOperation");
            // Label_ToolTip_MainOperation
            parameters[33] = resourceManager.GetString("Menu_ToolTip_MainOperation");
            // Label_Text_NetworkManagement
            parameters[34] = resourceManager.GetString("Menu_Text_NetworkManagement");
            // Label_ToolTip_NetworkManagement
            parameters[35] = resourceManager.GetString("Menu_ToolTip_NetworkManagement");

            // Each {n} in the template is replaced by parameters[n]; for example {4} becomes the
            // adjust-set-value caption.
            var dtmMenuTemplate = String.Format(template, parameters);
            return dtmMenuTemplate;
        }

        /// <summary>
        /// Prefix that turns a short name into the full key the localize service expects: appending
        /// DeviceAction_Text_Compare yields
        /// MelmeNix.Application.Resources:Ui.ApplicationResource:DeviceAction_Text_Compare.
        /// </summary>
        const string ResourceKey = "MelmeNix.Application.Resources:Ui.ApplicationResource:";
    }
}
