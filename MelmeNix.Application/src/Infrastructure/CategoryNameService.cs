/*
 * Turns a DTM category into its display name by looking up a localized resource string through the
 * injected localize service. MEF exports it as ICategoryNameService with a shared creation policy,
 * so one instance serves every importer in a container.
 */
using System.ComponentModel.Composition;
using Fdt.Dtm;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.Infrastructure
{
    [Export(typeof(ICategoryNameService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CategoryNameService : ICategoryNameService
    {
        private readonly ILocalizeService _localizeService;

        [ImportingConstructor]
        public CategoryNameService(ILocalizeService localizeService)
        {
            _localizeService = localizeService;
        }

        /// <summary>
        /// Each listed category maps to one fixed full resource key. The lookup runs on every call,
        /// so the text is whatever the localize service returns at that moment.
        /// </summary>
        public string GetCategoryName(DtmCategory dtmCategory)
        {
            switch (dtmCategory)
            {
                case DtmCategory.Communication:
                    return _localizeService.GetLocalizedStringByFullKey("MelmeNix.Application.Resources:Ui.ApplicationResource:DTMType_Type_communication");
                case DtmCategory.Gateway:
                    return _localizeService.GetLocalizedStringByFullKey("MelmeNix.Application.Resources:Ui.ApplicationResource:DTMType_Type_gateway");
                case DtmCategory.TypeDevice:
                    return _localizeService.GetLocalizedStringByFullKey("MelmeNix.Application.Resources:Ui.ApplicationResource:DTMType_Type_device");
                case DtmCategory.CompositeDeviceDTM:
                    return _localizeService.GetLocalizedStringByFullKey("MelmeNix.Application.Resources:Ui.ApplicationResource:DTMType_Type_CompositeDeviceDTM");
                case DtmCategory.Module:
                    return _localizeService.GetLocalizedStringByFullKey("MelmeNix.Application.Resources:Ui.ApplicationResource:DTMType_Type_module");
                case DtmCategory.GenericBlock:
                    return _localizeService.GetLocalizedStringByFullKey("MelmeNix.Application.Resources:Ui.ApplicationResource:DTMType_Type_block");
            }
            // Any category without a case above gets an empty string instead of an exception.
            return string.Empty;
        }
    }
}
