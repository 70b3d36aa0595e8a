/*
 * Keeps the sorting rules for a project's node tree: one rule for the root node, identified by an
 * empty DtmId, and a list of rules keyed by DeviceType. That key is a node's DtmId, a device-type
 * id, or empty for the catch-all. RecordSortRule files a rule according to its ApplyScope, and
 * GetSuitableSortingRule looks one up from most to least specific. Initialize and ToString
 * round-trip the whole store through an XML string. The project's Nodes are used to find parents
 * and to find which type a device-level rule belongs to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Utility;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.ApplicationViews.Service
{
	public class SortingRuleStore
	{
		#region constants

		private const string SortingRuleStoreName = "RootNode";
		/// <summary>
		/// Used both for the document element and for its child holding the root rule, giving
		/// &lt;RootNode&gt;&lt;RootNode
		/// Value=…/&gt;&lt;SortingRules&gt;…&lt;/SortingRules&gt;&lt;/RootNode&gt;.
		/// </summary>
		private const string RootNodeName = "RootNode";
		private const string SortingRulesName = "SortingRules";
		private const string SortingRuleName = "SortingRule";
		private const string ValueName = "Value";

		#endregion

		#region fields

		private readonly IFdtProject _fdtProject;

		#endregion

		#region properties

		public SortingRule RootSortingRule { get; set; }

		public List<SortingRule> SortingRules { get; private set; }

		#endregion

		#region constructors

		public SortingRuleStore(IFdtProject fdtProject)
		{
			_fdtProject = fdtProject;
			SortingRules = new List<SortingRule>();
			RootSortingRule = new SortingRule();
		}
			
		#endregion

		#region methods
		#region public methods

		/// <summary>
		/// The passed rule is stored as given and its DeviceType is overwritten to match its scope.
		/// Device scope keys it by the node's DtmId, DeviceType scope keys it by the node's type
		/// id, and All scope replaces the whole list.
		/// </summary>
		public void RecordSortRule(SortingRule sortingRule, INetworkInfo node)
		{
			Throws.IfNull("sortingRule", "sortingRule");
			Throws.IfNull("node", "node");

			if (string.IsNullOrEmpty(node.DtmId))
			{
				RootSortingRule = sortingRule;
			}
			else
			{
				if (sortingRule.ApplyScope == SortingRuleScope.Device)
				{
					sortingRule.DeviceType = node.DtmId;

					ReplaceSortingRuleByType(sortingRule);
				}

				if (sortingRule.ApplyScope == SortingRuleScope.DeviceType)
				{
					sortingRule.DeviceType = GetDtmTypeId(node);

					// Example: nodes A and B of type T each have Device rules; recording a
					// DeviceType rule for T removes both and adds one rule keyed T, so A and B now
					// resolve to it.
					RemoveSortingRuleWhichBelongToThisType(sortingRule.DeviceType);

					ReplaceSortingRuleByType(sortingRule);
				}

				if (sortingRule.ApplyScope == SortingRuleScope.All)
				{
					// All scope drops every device and type rule, leaving just this one, whose
					// DeviceType is cleared so it is matched as the catch-all.
					sortingRule.DeviceType = string.Empty;
					SortingRules.Clear();
					SortingRules.Add(sortingRule);
				}
			}
		}

		/// <summary>
		/// Lookup order is the node's own id, then its type id, then the empty-key catch-all, with
		/// the first matching list entry winning. When nothing matches, it falls back to a new
		/// ascending Device rule for the node, which is not stored.
		/// </summary>
		public SortingRule GetSuitableSortingRule(INetworkInfo node)
		{
			if (string.IsNullOrEmpty(node.DtmId))
			{
				return RootSortingRule;
			}
			
            if (SortingRules.Any(x => x.DeviceType == node.DtmId))
            {
                return SortingRules.First(x => x.DeviceType == node.DtmId);
            }

            if (SortingRules.Any(x => x.DeviceType == GetDtmTypeId(node)))
            {
                return SortingRules.First(x => x.DeviceType == GetDtmTypeId(node));
            }

            if (SortingRules.Any(x => String.IsNullOrEmpty(x.DeviceType)))
            {
                return SortingRules.First(x => String.IsNullOrEmpty(x.DeviceType));
            }

            return GetDefaultSortingRuleForNonRootNode(node.DtmId);
		}

		/// <summary>
		/// The parent is found among the project's Nodes by the node's ParentDtmId.
		/// </summary>
		public SortingRule GetSuitableSortingRuleForParentNode(INetworkInfo node)
		{
			if (string.IsNullOrEmpty(node.DtmId))
			{
				return RootSortingRule;
			}
			var parentNode = GetParentNode(node);

			return GetSuitableSortingRule(parentNode);
		}

		/// <summary>
		/// Resets to a fresh root rule and an empty list first, so null or empty input leaves
		/// default state. LoadXml throws XmlException on malformed text. Rules are added in
		/// document order, which keeps the First-match precedence that ToString wrote.
		/// </summary>
		public void Initialize(string sortingRuleStore)
		{
			RootSortingRule = new SortingRule();
			SortingRules.Clear();

			if (String.IsNullOrEmpty(sortingRuleStore))
			{
				return;
			}

			var xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(sortingRuleStore);
			RootSortingRule = SortingRule.Instance(GetXmlValue(xmlDoc.DocumentElement, RootNodeName));
			var sortingRuleNodeList = xmlDoc.DocumentElement.SelectSingleNode(SortingRulesName).SelectNodes(SortingRuleName);

			if (sortingRuleNodeList != null)
			{
				foreach (XmlNode sortingRuleNode in sortingRuleNodeList)
				{
					SortingRules.Add(SortingRule.Instance(sortingRuleNode.Attributes[ValueName].Value));
				}
			}
		}

		/// <summary>
		/// Writes the list in its current order, so after Initialize the same rule wins each
		/// lookup.
		/// </summary>
		public override string ToString()
		{
			var xmlDoc = new XmlDocument();
			var rootNode = xmlDoc.CreateElement(RootNodeName);
			xmlDoc.AppendChild(rootNode);

			AppendChildToElement(xmlDoc, rootNode, RootNodeName, RootSortingRule.ToString());

			var sortingRulesNode = xmlDoc.CreateElement(SortingRulesName);
			rootNode.AppendChild(sortingRulesNode);

			foreach (var sortingRule in SortingRules)
			{
				AppendChildToElement(xmlDoc, sortingRulesNode, SortingRuleName, sortingRule.ToString());
			}

			return xmlDoc.OuterXml;
		}

		#endregion
		#region protected methods

		/// <summary>
		/// Returns the Value attribute of the first child with the given name, or an empty string
		/// when the child or attribute is absent.
		/// </summary>
		protected static string GetXmlValue(XmlElement xmlElement, string elementName)
		{
			var childNode = xmlElement.SelectSingleNode(elementName);

			if (childNode != null)
			{
				if (childNode.Attributes != null && childNode.Attributes[ValueName] != null)
				{
					return childNode.Attributes[ValueName].Value;
				}
			}

			return string.Empty;
		}

		#endregion
		#region private methods

		private SortingRule GetDefaultSortingRuleForNonRootNode(string nodeId)
		{
			var sortingRule = new SortingRule(false)
							{
								ApplyScope = SortingRuleScope.Device,
								DeviceType = nodeId,
								SortingMode = SortingMode.Ascending
							};
			return sortingRule;
		}

		private void RemoveSortingRuleWhichBelongToThisType(string typeId)
		{
			// Walks backwards so that removing an item does not shift the ones still to be
			// checked. Device rules whose node is no longer in the project are kept.
			for (int i = SortingRules.Count - 1; i >= 0; i--)
			{
				var rule = SortingRules[i];

				if (rule.ApplyScope == SortingRuleScope.Device)
				{
					if (_fdtProject.Nodes.Any(x => x.DtmId == rule.DeviceType))
					{
						INetworkInfo node = _fdtProject.Nodes.First(x => x.DtmId == rule.DeviceType);
						if (GetDtmTypeId(node) == typeId)
						{
							SortingRules.Remove(rule);
						}
					}
				}
			}
		}

		

		protected void AppendChildToElement(XmlDocument xmlDocument, XmlElement parentElement, string newElementName,
		                                    string newElementValue)
		{
			var newElement = xmlDocument.CreateElement(newElementName);
			newElement.SetAttribute(ValueName, newElementValue);
			parentElement.AppendChild(newElement);
		}

		/// <summary>
		/// The type id is the DtmId of the node's DtmInfo, or the node's DeviceName when DtmInfo is
		/// null.
		/// </summary>
		private string GetDtmTypeId(INetworkInfo node)
		{
            if (node.DtmInfo != null)
			{
                return node.DtmInfo.DtmId;
			}

		    return node.DeviceName;
		}

		private INetworkInfo GetParentNode(INetworkInfo node)
		{
			return _fdtProject.Nodes.FirstOrDefault(x => x.DtmId == node.ParentDtmId);
		}

		/// <summary>
		/// Removes at most one rule with the same key, then appends, so the new rule ends up last
		/// and holds that key.
		/// </summary>
		private void ReplaceSortingRuleByType(SortingRule sortingRule)
		{
			if (SortingRules.Any(x => x.DeviceType == sortingRule.DeviceType))
			{
				var oldRule = SortingRules.First(x => x.DeviceType == sortingRule.DeviceType);
				SortingRules.Remove(oldRule);
			}
			SortingRules.Add(sortingRule);
		}
		
		#endregion
		#endregion
	}
}
