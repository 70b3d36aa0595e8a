/*
 * Takes an XML menu template and builds FunctionMenuBuilderItem menus from FunctionInfo, with or
 * without an IDtmFunctionXml document.
 */
namespace MelmeNix.Application.Services
{
    using Fdt.Dtm.Functions;
    using MelmeNix.Application.Model;
    using MelmeNix.Runtime.Xml;

    public interface IDTMFunctionMenuBuilder
    {
        void LoadMenuTemplate(string xmlMenuTemplate);

        FunctionMenuBuilderItem BuildMenu(FunctionInfo functionInfo, IDtmFunctionXml document);

        FunctionMenuBuilderItem BuildMenu(FunctionInfo functionInfo);
    }
}
