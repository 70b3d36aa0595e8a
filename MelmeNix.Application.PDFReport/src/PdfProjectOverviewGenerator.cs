namespace MelmeNix.Application.PDFReport
{
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Net;
    using System.Text;
    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Application.Infrastructure.Service;
    using MelmeNix.Application.PersistencyControl;
    using MelmeNix.Application.Services;

    /// <summary>
    /// Produces the first page of a project report: the project's device tree, each device with
    /// its tag, device name, address and channel, below the OEM's project title.
    /// </summary>
    [Export]
    public class PdfProjectOverviewGenerator : CustomHtmlGenerator
    {
        private const string FileName = "ProjectOverview.html";

        private readonly IFdtProject _fdtProject;

        [ImportingConstructor]
        public PdfProjectOverviewGenerator(IFdtProject fdtProject, IPdfReportSettings pdfReportSettings)
            : base(pdfReportSettings)
        {
            _fdtProject = fdtProject;
        }

        public string GenerateProjectTopologyHtmlFile(string tempFolderPath)
        {
            var fontFamily = OEMResourcesManager.Current.GetString("PDFReportFontFamily");
            return GenerateHtmlFile(tempFolderPath, fontFamily, FileName);
        }

        public override string GetPageTitle()
        {
            return OEMResourcesManager.Current.GetString("PDFReportProjectTitle");
        }

        protected override string GenerateHtmlContent(string tempFolderPath)
        {
            var content = new StringBuilder();
            AppendChildren(content, _fdtProject.RootNode);
            return content.ToString();
        }

        /// <summary>
        /// The children of the node as a list, each followed by its own children, in the order the
        /// report's device pages follow.
        /// </summary>
        private void AppendChildren(StringBuilder content, INetworkInfo parent)
        {
            var children = _fdtProject.Nodes.Where(node => node.ParentDtmId == parent.DtmId && !string.IsNullOrEmpty(node.DtmId)).ToList();
            if (children.Count == 0)
            {
                return;
            }

            content.Append("<ul>");
            foreach (var child in children)
            {
                content.Append("<li><b>").Append(WebUtility.HtmlEncode(child.Tag)).Append("</b> ")
                    .Append(WebUtility.HtmlEncode(child.DeviceName)).Append(' ')
                    .Append(WebUtility.HtmlEncode(child.Channel)).Append(' ')
                    .Append(WebUtility.HtmlEncode(child.Address));
                AppendChildren(content, child);
                content.Append("</li>");
            }

            content.Append("</ul>");
        }
    }
}
