#region Using Directives

using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Linq;

#endregion

namespace MelmeNix.Application.Services
{
    /// <summary>
    /// Defines the scope of at which node a rule is applicable.
    /// </summary>
    public enum SortingRuleScope
    {
        SelectedDevice,
        SameDeviceType,
        UnderlyingDevices,
        // The names the sorting dialog and the rule store use.
        Device = SelectedDevice,
        OnlyForSelectedDTM = SelectedDevice,
        DeviceType = SameDeviceType,
        Project = UnderlyingDevices,
        All = UnderlyingDevices
    }

    /// <summary>
    /// A print sorting rule that round-trips through an XML string: ToString writes it out and
    /// Instance reads it back.
    /// </summary>
    public class SortingRule
    {
        #region construction and destruction

        public SortingRule()
        {
            SortingProperties = new List<string>();
            ApplyScope = SortingRuleScope.SelectedDevice;
            SortingMode = SortingMode.Default;
        }

        /// <summary>
        /// The root node gets an empty property list; every other node starts with the three
        /// built-in sort keys in this order.
        /// </summary>
        public SortingRule(bool isForRootNode) : this()
        {
            if ( !isForRootNode )
            {
                // by default the following sort orders gets used
                SortingProperties.Add("ActiveProtocol");
                SortingProperties.Add("Channel");
                SortingProperties.Add("BusAddressForSorting");
            }
        }
        #endregion
 

        #region public Members
        /// <summary>
        /// Defines for which devices a sorting rule is applicable
        /// </summary>
        public SortingRuleScope ApplyScope { get; set; }

        /// <summary>
        /// If ApplyScope == SameDeviceType, this is the concrete type of device.
        /// </summary>
        public string DeviceType { get; set; }

        /// <summary>
        /// The list of properties in the sort order in which they should be applied. The sorting order can contain regular properties
        /// of the device and the three strings "ActiveProtocol", "Channel" and "BusAddressForSorting" (BUS Address is actually treated
        /// as an string to sort by).
        /// </summary>
        public IList<string> SortingProperties { get; private set; }

        /// <summary>
        /// The mode the sorting in compares two properties of a node.
        /// Default (Service Tool default)
        /// TopologyTool (Bug #8031) Need to be sorted the same way as in TopologyTool
        /// FieldBus040 : Specific to FieldBus040 in the table "Equipment to be configured"
        /// </summary>
        public SortingMode SortingMode { get; set; }

        /// <summary>
        /// Return a SortingRule from its serialized string.
        /// </summary>
        /// <param name="sortingRule"></param>
        /// <returns></returns>
        public static SortingRule Instance(string sortingRule)
        {
            SortingRule res = new SortingRule();

            // A null or empty string gives a default rule with no properties, SelectedDevice scope
            // and Default mode.
            if ( String.IsNullOrEmpty(sortingRule))
                return res;

            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(sortingRule);
            
            
            res.DeviceType = GetXmlValue(xmlDocument, DeviceTypeName);
            // A missing ApplyScope element yields an empty string, which Enum.Parse rejects with
            // an ArgumentException.
            res.ApplyScope = (SortingRuleScope) Enum.Parse(typeof(SortingRuleScope), GetXmlValue(xmlDocument, ApplyScopeName));
            // ToString writes a trailing comma, so "A,B," splits into A, B and an empty entry that
            // is skipped.
            foreach(string property in GetXmlValue(xmlDocument, PropertiesName).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                res.SortingProperties.Add(property);
            }
            // SortingMode is parsed last, so a missing or unknown mode throws after the other
            // fields have already been filled.
            res.SortingMode = (SortingMode)Enum.Parse(typeof(SortingMode), GetXmlValue( xmlDocument, SortingModeName));

            return res;
        }


        /// <summary>
        /// Converts a the sorting rule to a string.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // Each property is followed by a comma, including the last one, so two properties
            // become "A,B,".
            foreach(string property in SortingProperties)
                sb.Append(property + ",");

            // Create document
            XmlDocument xmlDocument = new XmlDocument();
            XmlElement rootElement = xmlDocument.CreateElement(SortingRuleName);
            xmlDocument.AppendChild(rootElement);

            AppendChildToElement(xmlDocument, rootElement, ApplyScopeName, ApplyScope.ToString());
            // A null DeviceType is written as an empty attribute and reads back as an empty
            // string, not as null.
            AppendChildToElement(xmlDocument, rootElement, DeviceTypeName, DeviceType);
            AppendChildToElement(xmlDocument, rootElement, PropertiesName, sb.ToString());   
            AppendChildToElement(xmlDocument, rootElement, SortingModeName, SortingMode.ToString());

            return xmlDocument.OuterXml;
        }
        #endregion 

        #region protected Methods
        /// <summary>
        /// Returns the Value attribute of the named child of the root, or an empty string if the
        /// element or attribute is absent.
        /// </summary>
        protected static string GetXmlValue(XmlDocument xmlDocument, string elementName)
        {
            if (xmlDocument.DocumentElement != null)
            {
                var node = xmlDocument.DocumentElement.SelectSingleNode(elementName);
                if (node != null && node.Attributes != null && node.Attributes[ValueName] != null)
                    return node.Attributes[ValueName].Value;
            }

            return string.Empty;
        }

        /// <summary>
        /// Appends a child element to a parent element in a given XmlDocument.
        /// </summary>
        protected void AppendChildToElement(XmlDocument xmlDocument, XmlElement parentElement, string newElementName, string newElementValue)
        {
            //Appends a child element and give it the value of the elements Value attribute.
            XmlElement newElement = xmlDocument.CreateElement(newElementName);
            newElement.SetAttribute(ValueName, newElementValue);
            parentElement.AppendChild(newElement);
        }
        #endregion

        #region Private Members
        private const string ApplyScopeName = "ApplyScope";
        private const string DeviceTypeName = "DeviceType";
        private const string PropertiesName = "Properties";
        private const string SortingModeName = "SortingMode";
        private const string SortingRuleName = "SortingRule";
        private const string ValueName = "Value";
        #endregion

    }
}
