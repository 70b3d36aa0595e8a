using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace MelmeNix.Application.Services
{
    /// <summary>
    /// Names one opened DTM user interface: the DTM and the function shown. Lists of them are kept
    /// as XML text in the project's attributes.
    /// </summary>
    public class DtmUiInfo
    {
        private const string RootElementName = "DtmUiInfos";
        private const string ElementName = "DtmUiInfo";
        private const string DtmIdAttributeName = "DtmId";
        private const string FunctionIdAttributeName = "FunctionId";

        public string DtmId { get; set; }

        public string FunctionId { get; set; }

        /// <summary>
        /// Returns an empty string for a null or empty list.
        /// </summary>
        public static string ToXml(IEnumerable<DtmUiInfo> uiInfos)
        {
            if (uiInfos == null || !uiInfos.Any())
            {
                return string.Empty;
            }

            var root = new XElement(RootElementName,
                uiInfos.Select(info => new XElement(ElementName,
                    new XAttribute(DtmIdAttributeName, info.DtmId ?? string.Empty),
                    new XAttribute(FunctionIdAttributeName, info.FunctionId ?? string.Empty))));
            return root.ToString(SaveOptions.DisableFormatting);
        }

        public static IEnumerable<DtmUiInfo> FromXml(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return new List<DtmUiInfo>();
            }

            return XElement.Parse(xml).Elements(ElementName)
                .Select(element => new DtmUiInfo
                {
                    DtmId = (string)element.Attribute(DtmIdAttributeName),
                    FunctionId = (string)element.Attribute(FunctionIdAttributeName)
                })
                .ToList();
        }
    }
}
