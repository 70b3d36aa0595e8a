using System.Collections.Generic;

namespace Callalor.DDP.OptionDialogManager
{
	/// <summary>
	/// A folder of the option dialog's tree: its pages and sub folders, in file order.
	/// </summary>
	public class OptionFolder : OptionNode
	{
		private readonly List<OptionNode> _optionList = new List<OptionNode>();

		/// <summary>The pages and folders below this folder.</summary>
		public List<OptionNode> OptionList
		{
			get { return _optionList; }
		}

		/// <summary>Looks the texts of the folder and of every node below it up again.</summary>
		public override void DoLanguageChange()
		{
			base.DoLanguageChange();
			foreach (OptionNode node in _optionList)
			{
				node.DoLanguageChange();
			}
		}
	}
}
