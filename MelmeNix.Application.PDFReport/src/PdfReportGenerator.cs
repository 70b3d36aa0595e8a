/*
 * Builds a PDF report of the whole project or of the active device. It exports the project to HTML
 * in a fresh temp folder, converts HTML files to PDF, and imports their pages into one PdfSharp
 * document. Export runs the synchronous first part: HTML export, the first pages and the device
 * node list. Device conversion then runs asynchronously, and its finished event resumes
 * DoRestOfReportGeneration, which appends device pages, adds bookmarks, draws headers and footers,
 * saves, cleans up and opens the file. The steps share _pages, _pdfDocument, the node and PDF-path
 * collections, _currentProgress and the _isCanceled flag, which Cancel sets and most steps check
 * before working.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Text;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using CommonServiceLocator;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Model;
using MelmeNix.Application.PersistencyControl;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using Environment = System.Environment;
using Font = System.Drawing.Font;
using FontStyle = System.Drawing.FontStyle;
using Point = System.Windows.Point;
using XFont = PdfSharp.Drawing.XFont;
using XFontStyle = PdfSharp.Drawing.XFontStyleEx;
using XSize = PdfSharp.Drawing.XSize;
using XPdfFontOptions = PdfSharp.Drawing.XPdfFontOptions;
using Page = System.Windows.Controls.Page;
using Size = System.Windows.Size;

namespace MelmeNix.Application.PDFReport
{
	/// <summary>
	/// Do pdf report generation.
	/// </summary>
	[Export(typeof(IReportGenerator))]
	[PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.Shared)]
	public class PdfReportGenerator : IReportGenerator, IDisposable
	{
		#region Constants

		/// <summary>
		/// Bookmark name for the first overview page, so CreateReportBookmarks can find it through
		/// FindBookmarkPage; device pages use their DtmId as bookmark name in the same lookup.
		/// </summary>
		private const string BookmarkReportOverview = "Bookmark::ReportOverview";

		private const string PdfGeneratingProgressKey = "Progress_Text_GeneratingPdfReportLabel";

		/// <summary>
		/// Extra offset added to the top or bottom text margin for every header and footer string
		/// drawn.
		/// </summary>
		private const double HeaderAndFooterExtraMargin = 6;

		#endregion

		#region Fields

		private readonly IFdtProject _fdtProject;

		private readonly ILocalizeService _localizeService;

		private readonly IOEMSettings _oemSettings;

		private readonly IPdfReportSettings _pdfReportSettings;

		/// <summary>
		/// Unicode encoding with the complete font file embedded, shared by every header and footer
		/// XFont so characters of the culture-dependent font family render in the saved PDF.
		/// </summary>
		private readonly XPdfFontOptions _options = new XPdfFontOptions(PdfSharp.Pdf.PdfFontEncoding.Unicode, PdfSharp.Pdf.PdfFontEmbedding.EmbedCompleteFontFile);

		/// <summary>
		/// Every page added to _pdfDocument, in document order; CreatePage appends here, and the
		/// header, footer and bookmark steps iterate or search this list.
		/// </summary>
		private readonly List<PdfPageWrapper> _pages;

		/// <summary>
		/// Maps a device DtmId to the PDF file its HTML page is converted into; filled by
		/// LoopToGeneratePdfForDevices and read by LoopToComposeDevicesPdfPage.
		/// </summary>
		private readonly Dictionary<string, string> _pdfListForDevicePages = new Dictionary<string, string>();

		private readonly string _pdfGeneratingProgressLabelText;

		private readonly IHtmlExportService _htmlExportService;

		private readonly PdfProjectOverviewGenerator _pdfProjectOverviewGenerator;

		private readonly EmptyDeviceHtmlGenerator _emptyDeviceHtmlGenerator;

		private readonly IHtmlToPdfConverter _htmlToPdfConverter;

		private readonly IPdfReportXmlAnalyser _pdfReportXmlAnalyzer;

		private readonly ICursorStateService _cursorStateService;

		/// <summary>
		/// Device nodes to report: depth-first from GatherChildren for a project report, or just
		/// the active node otherwise.
		/// </summary>
		private readonly List<INetworkInfo> _allNetworkInfoByOrder = new List<INetworkInfo>();

		/// <summary>
		/// Unique folder under the system temp path holding this export's HTML and converted PDFs;
		/// CleanUp empties it.
		/// </summary>
		private string _reportWorkTempFolder;

		/// <summary>
		/// Running percentage sent by OnProgress: 0–30 during HTML export, 40 after the first
		/// pages, 40–70 during conversion, then the device loop, 95 and 100.
		/// </summary>
		private int _currentProgress;

		/// <summary>
		/// Set by Cancel or by a failed overview import; later steps check it and skip their work,
		/// including saving and opening the file.
		/// </summary>
		private bool _isCanceled;

		/// <summary>
		/// True for a whole-project report, which selects the overview page, the project-wide
		/// device list and the bookmarks.
		/// </summary>
		private bool _isRootNode;

		private string _reportSaveLocation;

		private PdfSharp.Pdf.PdfDocument _pdfDocument;

		#endregion

		#region Properties

		/// <summary>
		/// Special Handling to be able to make usage of using enumerators dynamically.
		/// </summary>
		[Import]
		public PdfReportSettingsConverter PdfReportSettingsConverter { get; set; }

		/// <summary>
		/// True when any of the four device-related print options is on; when false, no device PDFs
		/// are converted and a placeholder page replaces the device page.
		/// </summary>
		internal bool IsPrintDeviceInfo
		{
			get
			{
				return _pdfReportSettings.PrintDeviceDescription || _pdfReportSettings.PrintDeviceSettings ||
					   _pdfReportSettings.PrintDtmInfo || _pdfReportSettings.PrintNotes;
			}
		}

		#endregion
		#region Event

		/// <summary>
		/// A event can be used to get progress.
		/// </summary>
		public event EventHandler<ProgressEventArgs> Progress = (e, x) => { };

		/// <summary>
		/// The event is invoked when PDF report is finished.
		/// </summary>
		public event EventHandler PdfReportFinished = (e, x) => { };

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="fdtProject">FDT project.</param>
		/// <param name="oemSettings">The OEM settings.</param>
		/// <param name="localizeService">Service to localize display string.</param>
		/// <param name="dtmInfoService">DTM info getter.</param>
		/// <param name="pdfReportSettings">Pdf report settings.</param>
		/// <param name="htmlExportService">Download helper.</param>
		/// <param name="pdfProjectOverviewGenerator">Pdf report project generator.</param>
		/// <param name="emptyDeviceHtmlGenerator">Empty device generator.</param>
		/// <param name="htmlToPdfConverter">html to pdf converter.</param>
		/// <param name="pdfReportXmlAnalyzer">Pdf Report Xml Analyzer.</param>
		/// <param name="cursorStateService">Cursor State Service.</param>
		[ImportingConstructor]
		public PdfReportGenerator(IFdtProject fdtProject, IOEMSettings oemSettings, ILocalizeService localizeService,
								  IDtmInfoService dtmInfoService, IPdfReportSettings pdfReportSettings, IHtmlExportService htmlExportService,
								  PdfProjectOverviewGenerator pdfProjectOverviewGenerator, EmptyDeviceHtmlGenerator emptyDeviceHtmlGenerator,
								  IHtmlToPdfConverter htmlToPdfConverter, IPdfReportXmlAnalyser pdfReportXmlAnalyzer, ICursorStateService cursorStateService)
		{
			_localizeService = localizeService;
			_fdtProject = fdtProject;
			_oemSettings = oemSettings;
			_pdfReportSettings = pdfReportSettings;
			_htmlExportService = htmlExportService;
			_pdfProjectOverviewGenerator = pdfProjectOverviewGenerator;
			_emptyDeviceHtmlGenerator = emptyDeviceHtmlGenerator;
			_htmlToPdfConverter = htmlToPdfConverter;
			_pdfReportXmlAnalyzer = pdfReportXmlAnalyzer;
			_cursorStateService = cursorStateService;
			_pages = new List<PdfPageWrapper>();
			_pdfGeneratingProgressLabelText = _localizeService.GetLocalizedStringByKey(ResourceCategory.FdtPublic,
																					  PdfGeneratingProgressKey);

			// The finished handler is what resumes the report after asynchronous device
			// conversion, so it must be attached before any Export runs.
			_htmlToPdfConverter.GeneratePdfFilesFinished += HtmlToPdfConverterOnGeneratePdfFilesFinished;
			_htmlToPdfConverter.Progress += HtmlToPdfConverter_Progress;

			_htmlExportService.Events.Progress += HtmlExportEventsProgress;
			// Chosen once from the installed fonts and the current culture; every header, footer
			// and bookmark font uses this family.
			PrepareHeaderFooterBookmarkFontFamily();
		}

		#endregion

		#region Implemented methods of IDisposable

		/// <summary>
		/// Implementation of Dispose.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion

		#region Implemented methods of IReportGenerator

		/// <summary>
		/// Function to cancel pdf report export.
		/// </summary>
		public void Cancel()
		{
			// Runs under a waiting cursor. The flag is set first so running steps stop, then both
			// services are cancelled, and CleanUp closes the document and empties the temp folder.
			_cursorStateService.ExecuteWithWaitingStateCursor(() =>
				{
					_isCanceled = true;

					_htmlToPdfConverter.Cancel();
					_htmlExportService.Cancel();

					CleanUp();
				});
		}

		/// <summary>
		/// Starts a report: project mode when exportProject is set or the active node has no DtmId,
		/// device mode otherwise. It resets state, exports HTML into a new temp folder and returns
		/// silently if the export yields null. The first pages are the overview, the active
		/// device's page, or a placeholder when no device info is printed. With device info and at
		/// least one node, conversion continues asynchronously; otherwise DoRestOfReportGeneration
		/// runs within this call.
		/// </summary>
		public void Export(string functionId, string saveLocation, bool exportProject)
		{
			_isCanceled = false;
			_reportSaveLocation = saveLocation;

			_pages.Clear();
			_isRootNode = IsRootNode(exportProject);

			InitializePdfDocument();

			// GetTempPath ends with a separator, so appending a GUID gives a new, unique subfolder
			// path.
			_reportWorkTempFolder = Path.GetTempPath() + Guid.NewGuid();
			var projectService = ServiceLocator.Current.GetInstance<IProjectService>();
			// Passes null for a project report and the active node for a device report.
			var node = _isRootNode ? null : projectService.ActiveNode;
			var htmlInfoForReport = _htmlExportService.Export(node, null, _reportWorkTempFolder + "\\Main.Html", true);
			if (htmlInfoForReport == null) return;

			// The analyser needs the exported file hierarchy before GetHtmlFileByNode can map a
			// DtmId to its HTML file.
			_pdfReportXmlAnalyzer.Initialize(htmlInfoForReport.FileHierarchy);

			// HTML export has reported up to 30 through HtmlExportEventsProgress, so page building
			// continues from there.
			_currentProgress = 30;
			OnProgress(_pdfGeneratingProgressLabelText);

			if (_isRootNode)
			{
				CreateReportOverview(_reportWorkTempFolder);
			}
			else if (IsPrintDeviceInfo)
			{
				CreateDevicePageAsFirstPage(htmlInfoForReport.MainPagePath);
			}
			else
			{
				CreateNullPrintInfoPage(null);
			}

			_currentProgress += 10;
			OnProgress(_pdfGeneratingProgressLabelText);

			if (!IsPrintDeviceInfo)
			{
				DoRestOfReportGeneration();
				return;
			}

			// False when canceled or when no device nodes exist; the report then finishes without
			// converted device pages.
			if (CreateDevicePages())
			{
				LoopToGeneratePdfForDevices(_allNetworkInfoByOrder);
				return;
			}

			DoRestOfReportGeneration();
		}

		#endregion

		#region Private methods

		private void InitializePdfDocument()
		{
			// A new document for each Export. Title and subject come from the header-center
			// setting, and are empty when that setting is the device-name key.
			_pdfDocument = new PdfSharp.Pdf.PdfDocument();
			_pdfDocument.Info.Author = _oemSettings.CompanyName;
			_pdfDocument.Info.CreationDate = DateTime.Now;
			_pdfDocument.Info.Creator = _oemSettings.ApplicationName;
			_pdfDocument.Info.ModificationDate = DateTime.Now;
			_pdfDocument.Info.Subject = GetProjectTitle(null);
			_pdfDocument.Info.Title = GetProjectTitle(null);
		}

		/// <summary>
		/// Show open with dialog 
		/// </summary>
		/// <param name="path"></param>
		/// <remarks>When user tries to open pdf file using this app and app does not have permission to open
		/// it then we are showing open with dialog so user can choose any pdf reader application from list
		/// of applications</remarks>
		private static void ShowOpenWithDialog(string path)
		{
			// rundll32 runs the OpenAs_RunDLL entry of shell32 with the file path, which shows the
			// system's Open With chooser.
			string shell32 = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "shell32.dll");
			var input = shell32 + ",OpenAs_RunDLL " + path;
			Process.Start("rundll32.exe", input);
		}

		private void HtmlExportEventsProgress(object sender, ProgressEventArgs args)
		{
			// Scales the export's 0–100 into the first 30 points: 50 gives (int)15.0 = 15.
			_currentProgress = (int)(args.Progress * 0.3);
			OnProgress(args.Message);
		}

		/// <summary>
		/// Second half of the report. It is reached from Export, from LoopToGeneratePdfForDevices
		/// when no HTML file qualified, or from the converter's finished event. Every page must
		/// exist before headers and footers are drawn, and CleanUp closes the document, so it has
		/// to follow SaveReport.
		/// </summary>
		private void DoRestOfReportGeneration()
		{
			LoopToComposeDevicesPdfPage(_allNetworkInfoByOrder);
			CreateReportBookmarks();
			OnProgress(_pdfGeneratingProgressLabelText);

			// Set before drawing, so header and footer text built from the settings can use the
			// final page count.
			PdfReportSettingsConverter.PageNumbers = _pages.Count;

			DrawPageHeaderLeftAndCenter();
			DrawPageHeaderAndFooterRight();
			DrawPageFooterLeftAndCenter();

			_currentProgress = 95;
			OnProgress(_pdfGeneratingProgressLabelText);

			SaveReport(_reportSaveLocation);

			CleanUp();

			_currentProgress = 100;
			OnProgress(_pdfGeneratingProgressLabelText);

			ViewReport(_reportSaveLocation);

			PdfReportFinished.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Deletes every file and subfolder recursively but keeps folderName itself; a missing
		/// folder is ignored. Read-only flags are cleared first because FileInfo.Delete fails on
		/// read-only files.
		/// </summary>
		private void ClearFolder(string folderName)
		{
			var directory = new DirectoryInfo(folderName);
			if (!directory.Exists) return;
			foreach (FileInfo file in directory.GetFiles())
			{
				file.IsReadOnly = false;
				file.Delete();
			}
			foreach (DirectoryInfo subfolder in directory.GetDirectories())
			{
				ClearFolder(subfolder.FullName);
				// The recursive call empties the subfolder first, since DirectoryInfo.Delete
				// without arguments fails on a non-empty folder.
				subfolder.Delete(); //delete the sub directorylself;
			}
		}

		/// <summary>
		/// Fills _allNetworkInfoByOrder with the active node, or with every descendant of the root
		/// node in project mode. Returns false when canceled or when the list stays empty.
		/// </summary>
		private bool CreateDevicePages()
		{
			if (_isCanceled)
			{
				return false;
			}

			_allNetworkInfoByOrder.Clear();
			_pdfListForDevicePages.Clear();
			if (!_isRootNode)
			{
				_allNetworkInfoByOrder.Add(_fdtProject.ActiveNode);
			}
			else
			{
				_allNetworkInfoByOrder.AddRange(GatherChildren(_fdtProject.RootNode));
			}

			if (!_allNetworkInfoByOrder.Any())
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Imports every page of one device PDF after the pages already in the report. The first
		/// page gets the logo header and line, and for non-root nodes it becomes the bookmark
		/// target named by DtmId. If the file cannot be read, a warning naming the node's Tag is
		/// shown and no further pages are added.
		/// </summary>
		private void AppendDevicePdfPage(INetworkInfo networkNode, string pdfFileFullPath)
		{
			try
			{
				using (PdfSharp.Pdf.PdfDocument pdfDeviceDoc = PdfSharp.Pdf.IO.PdfReader.Open(pdfFileFullPath,
																							   PdfSharp.Pdf.IO.PdfDocumentOpenMode.
																								   Import))
				{
					for (int i = 0; i < pdfDeviceDoc.Pages.Count; i++)
					{
						PdfPageWrapper currentPage = CreatePage(networkNode, pdfDeviceDoc.Pages[i]);

						if (i == 0)
						{
							if (!networkNode.IsRootNode)
							{
								currentPage.IsBookmarkPage = true;
								currentPage.BookmarkName = networkNode.DtmId;
							}

							CreateReportHeader(currentPage);
						}

					}
				}
			}
			catch (IOException)
			{
				var message =
					string.Format(
						_localizeService.GetLocalizedStringByKey(ResourceCategory.FdtPublic, "PdfReport_Text_PageMissing"),
						networkNode.Tag);
				ServiceLocator.Current.GetInstance<IMessageBoxService>().Show(message, MessageBoxButtons.OK,
																			  MessageBoxIcon.Warning);
			}
		}

	

		/// <summary>
		/// Appends converted device PDFs in node order, only for nodes with an entry in
		/// _pdfListForDevicePages. Each node adds 10 / count points by integer division: 3 nodes
		/// add 3 each, and more than 10 nodes add 0.
		/// </summary>
		private void LoopToComposeDevicesPdfPage(List<INetworkInfo> nodes)
		{
			if (_isCanceled)
			{
				return;
			}

			if (!nodes.Any())
			{
				return;
			}
			// A project report without device info has no device pages to add.
			if (!IsPrintDeviceInfo && _isRootNode)
			{
				return;
			}

			var singleProgress = 10 / nodes.Count;
			// Iterates a copy, so the loop is not affected if the list is cleared while it runs.
			foreach (INetworkInfo networkNode in nodes.ToArray())
			{
				if (IsPrintDeviceInfo)
				{
					if (_pdfListForDevicePages.All(pdf => pdf.Key != networkNode.DtmId))
						continue;

					AppendDevicePdfPage(networkNode, _pdfListForDevicePages[networkNode.DtmId]);
				}

				_currentProgress += singleProgress;
				OnProgress(_pdfGeneratingProgressLabelText);

				if (_isCanceled)
				{
					return;
				}
			}
		}

		/// <summary>
		/// Builds the conversion job list. Each node whose HTML file exists gets a GUID-named PDF
		/// path in the same folder as that file; nodes with no mapped or existing file are skipped.
		/// If none qualify, the report finishes at once; otherwise conversion starts asynchronously
		/// and HtmlToPdfConverterOnGeneratePdfFilesFinished completes the report.
		/// </summary>
		private void LoopToGeneratePdfForDevices(IEnumerable<INetworkInfo> nodes)
		{
			Dictionary<string, string> htmlFilesAndDeviceFiles = new Dictionary<string, string>();

			foreach (var network in nodes)
			{
				if (_isCanceled)
				{
					return;
				}

				string htmlFileByNode = GetHtmlFileByNode(_reportWorkTempFolder, network);
				if (string.IsNullOrEmpty(htmlFileByNode) || !File.Exists(htmlFileByNode))
				{
					continue;
				}
				FileInfo newFileInfo = new FileInfo(htmlFileByNode);
				string newPdfFilePath = string.Format(CultureInfo.InvariantCulture, "{0}\\{1}.pdf", newFileInfo.DirectoryName,Guid.NewGuid());

				// Dictionary.Add throws on a repeated key, so each HTML path and each DtmId must
				// be unique across the nodes.
				htmlFilesAndDeviceFiles.Add(newFileInfo.FullName, newPdfFilePath);

				_pdfListForDevicePages.Add(network.DtmId, newPdfFilePath);
			}
			if (_pdfListForDevicePages.Count == 0)
			{
				DoRestOfReportGeneration();
				return;
			}
			
			_htmlToPdfConverter.AsyncGeneratePdfFromHtmlFiles(htmlFilesAndDeviceFiles);
		}

		/// <summary>
		/// Maps conversion progress 0.0–1.0 onto 40–70: 0.5 gives 40 + 15 = 55.
		/// </summary>
		private void HtmlToPdfConverter_Progress(double percent)
		{
			_currentProgress = 40 + (int)(30 * percent);
			OnProgress(_pdfGeneratingProgressLabelText);
		}

		/// <summary>
		/// Completion of the asynchronous conversion. After a cancel nothing more happens. On error
		/// a warning is shown, but the report is still completed, and device PDFs that cannot be
		/// read raise their own warning in AppendDevicePdfPage.
		/// </summary>
		private void HtmlToPdfConverterOnGeneratePdfFilesFinished(bool hasError)
		{
			if (_isCanceled)
			{
				return;
			}

			if (hasError)
			{
				var message = _localizeService.GetLocalizedStringByKey(ResourceCategory.FdtPublic,
																	   "PdfReport_Text_ErrorMessage");
				ServiceLocator.Current.GetInstance<IMessageBoxService>().Show(message, MessageBoxButtons.OK,
																			  MessageBoxIcon.Warning);
			}

			DoRestOfReportGeneration();
		}

		/// <summary>
		/// Resolves a device's HTML file under the temp folder. Forward slashes in the analyser's
		/// relative name become backslashes, so dev/a.html becomes tempFolder\dev\a.html. An empty
		/// name yields an empty string, which the caller skips.
		/// </summary>
		private string GetHtmlFileByNode(string tempFolderPath, INetworkInfo networkNode)
		{
			string htmlFileName = _pdfReportXmlAnalyzer.GetDeviceHtmlFileNameByDeviceId(networkNode.DtmId);
			if (htmlFileName.Contains("/"))
			{
				htmlFileName = htmlFileName.Replace("/", "\\");
			}

			if (string.IsNullOrEmpty(htmlFileName))
			{
				return string.Empty;
			}
			
			string fullPathFileName = tempFolderPath + "\\" + htmlFileName;
			return fullPathFileName;
		}

		private string _headerFooterBookmarkFontFamily;
		/// <summary>
		/// Picks the family for header, footer and bookmark text. A broad Unicode font is used when
		/// installed. Otherwise the family is chosen by exact culture name for zh-CN, zh-TW, zh-SG
		/// and ko-KR, or by the ja prefix, with a default Latin family for every other culture.
		/// </summary>
		private void PrepareHeaderFooterBookmarkFontFamily()
		{
			var installedFontCollection = new InstalledFontCollection();
			if (installedFontCollection.Families.Any(x => x.Name.Equals("Arial Unicode MS")))
			{
				//This font can present various characters for most language.
				_headerFooterBookmarkFontFamily = "Arial Unicode MS";
				return;
			}
			var cultureName = CultureInfo.CurrentCulture.Name;
			if (IsSimplifiedChinese(cultureName))
			{
				_headerFooterBookmarkFontFamily = "FangSong Regular";
			}
			else if (IsTraditionalChinese(cultureName))
			{
				_headerFooterBookmarkFontFamily = "DFKai-SB";
			}
			else if (IsSingaporeChinese(cultureName))
			{
				try
				{
					// Constructing a FontFamily for a family that is not installed throws, and the
					// catch then falls back to the default family.
					var fangsSong = new FontFamily("FangSong");
					_headerFooterBookmarkFontFamily = Array.Exists(installedFontCollection.Families, fontFamily =>
																									  fangsSong.Name.Equals(fontFamily.Name))
														  ? "FangSong Regular"
														  : "Arial";
				}
				catch (Exception)
				{
					_headerFooterBookmarkFontFamily = "Arial";
				}
			}
			else if (IsJapanese(cultureName))
			{
				_headerFooterBookmarkFontFamily = "Yu Mincho Regular";
			}
			else if (IsSouthKoreaKorean(cultureName))
			{
				_headerFooterBookmarkFontFamily = "Malgun Gothic";
			}
			else
			{
				_headerFooterBookmarkFontFamily = "Arial";
			}
		}

		private bool IsSimplifiedChinese(string cultureName)
		{
			return string.Equals(cultureName, "zh-CN", StringComparison.OrdinalIgnoreCase);
		}

		private bool IsTraditionalChinese(string cultureName)
		{
			return string.Equals(cultureName, "zh-TW", StringComparison.OrdinalIgnoreCase);
		}

		private bool IsSingaporeChinese(string cultureName)
		{
			return string.Equals(cultureName, "zh-SG", StringComparison.OrdinalIgnoreCase);
		}

		private bool IsJapanese(string cultureName)
		{
			// Only the first two letters are compared, so every Japanese culture, such as ja-JP,
			// matches.
			return string.Equals(cultureName.Substring(0, 2), "ja", StringComparison.OrdinalIgnoreCase);
		}

		private bool IsSouthKoreaKorean(string cultureName)
		{
			return string.Equals(cultureName, "ko-KR", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Project mode when exportProject is set, or when the active node exists and has no DtmId;
		/// a null active node means device mode.
		/// </summary>
		private bool IsRootNode(bool exportProject)
		{
			if (exportProject)
			{
				return true;
			}
			var networkInfo = _fdtProject.ActiveNode;
			return networkInfo != null && string.IsNullOrEmpty(networkInfo.DtmId);
		}

		/// <summary>
		/// Draws the left and centre header text on each page and stops at the next page after a
		/// cancel.
		/// </summary>
		private void DrawPageHeaderLeftAndCenter()
		{
			foreach (PdfPageWrapper page in _pages)
			{
				if (_isCanceled)
				{
					return;
				}
				string title = PdfReportSettingsConverter.GetInfoByPdfReportSettings(_pdfReportSettings.HeaderCenter, page);
				DrawPageTitle(page, title);
			}
		}

		/// <summary>
		/// Adds an outline entry for the node, under parentBookMark or at top level, pointing at
		/// its bookmark page, then recurses into children that have a DtmId. If the node's page is
		/// not found, the node and its whole subtree get no entry.
		/// </summary>
		private void AddDeviceBookmark(INetworkInfo node, PdfSharp.Pdf.PdfOutline parentBookMark = null)
		{
			var currentPage = FindBookmarkPage(node.DtmId);
			if (currentPage == null)
				return;

			var outline = parentBookMark == null ? _pdfDocument.Outlines.Add(node.Tag, currentPage.Page, true) : parentBookMark.Outlines.Add(node.Tag, currentPage.Page, true); //PdfSharp
			foreach (var childNode in _fdtProject.Nodes.Where(x => x.ParentDtmId == node.DtmId && !string.IsNullOrEmpty(x.DtmId)).ToList())
			{
				AddDeviceBookmark(childNode, outline);
			}
		}

		/// <summary>
		/// Releases per-export state: closes the document, empties the three collections and
		/// empties the temp folder. Called after saving and from Cancel.
		/// </summary>
		private void CleanUp()
		{
			if (_pdfDocument != null)
			{
				_pdfDocument.Close();
			}
			_allNetworkInfoByOrder.Clear();
			_pdfListForDevicePages.Clear();
			_pages.Clear();

			ClearFolder(_reportWorkTempFolder);
		}

		/// <summary>
		/// Placeholder first page used when no device info is printed. Generated HTML is converted
		/// synchronously and its pages are imported without a device name. Only the first page's
		/// DeviceName comes from info, and it gets logos without the horizontal line.
		/// </summary>
		private void CreateNullPrintInfoPage(INetworkInfo info)
		{
			var htmlFilePath = _emptyDeviceHtmlGenerator.GenerateEmptyDeviceHtmlHtmlFile(_reportWorkTempFolder);
			var pdfFilePath = _htmlToPdfConverter.GeneratePdfFromHtml(htmlFilePath);
			try
			{
				using (PdfSharp.Pdf.PdfDocument pdfDeviceDoc = PdfSharp.Pdf.IO.PdfReader.Open(pdfFilePath, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import))
				{
					for (int pageIndex = 0; pageIndex < pdfDeviceDoc.Pages.Count; pageIndex++)
					{
						PdfPageWrapper currentPage = CreatePage(null, pdfDeviceDoc.Pages[pageIndex]);

						if (pageIndex == 0)
						{
							currentPage.DeviceName = info == null ? string.Empty : info.Tag;
							CreateReportHeader(currentPage, false);
						}
					}
				}
			}
			catch (IOException)
			{
				var message = _localizeService.GetLocalizedStringByKey(ResourceCategory.FdtPublic, "PdfReport_Text_ErrorMessage");
				ServiceLocator.Current.GetInstance<IMessageBoxService>().Show(message, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// Adds a blank or imported page to _pdfDocument and wraps it. Index is set after the Add,
		/// so it is 1-based: the first page gets 1.
		/// </summary>
		private PdfPageWrapper CreatePage(INetworkInfo network, PdfSharp.Pdf.PdfPage pageToImport = null)
		{
			var currentPage = new PdfPageWrapper(pageToImport == null ? _pdfDocument.AddPage() : _pdfDocument.AddPage(pageToImport));
			_pages.Add(currentPage);
			currentPage.Index = _pages.Count;
			currentPage.DeviceName = network != null ? network.Tag : string.Empty;
			return currentPage;
		}

		/// <summary>
		/// Project reports only: adds the overview outline and, when device info is printed, a
		/// topology outline with each root device nested under it. The topology entry points at the
		/// first root device's page. Root devices are nodes that have a DtmId and no ParentDtmId.
		/// </summary>
		private void CreateReportBookmarks()
		{
			if (!_isRootNode)
			{
				return;
			}

			if (_isCanceled)
			{
				return;
			}
			var overviewText = _localizeService.GetLocalizedStringByKey(ResourceCategory.FdtPublic, "Print_Text_Overview");
			_pdfDocument.Outlines.Add(overviewText, FindBookmarkPage(BookmarkReportOverview).Page, true); //PdfSharp

			var rootNodes = _fdtProject.Nodes.Where(x => string.IsNullOrEmpty(x.ParentDtmId) && !string.IsNullOrEmpty(x.DtmId)).ToList();
			if (rootNodes.Count > 0 && IsPrintDeviceInfo)
			{
				var currentPage = FindBookmarkPage(rootNodes.First().DtmId);
				if (currentPage == null)
					return;

				var topologyText = _localizeService.GetLocalizedStringByKey(ResourceCategory.FdtPublic, "Print_Text_Topology");
				var outline = _pdfDocument.Outlines.Add(topologyText, currentPage.Page, true); //PdfSharp

				foreach (var rootNode in rootNodes)
				{
					if (_isCanceled)
					{
						return;
					}

					AddDeviceBookmark(rootNode, outline);
				}
			}
		}

		private void CreateReportHeader(PdfPageWrapper page, bool idDrawHorizonLine = true)
		{
			DrawPageLogo(page);

			if (idDrawHorizonLine)
			{
				page.DrawHorizonLine();
			}
		}

		/// <summary>
		/// Converts the generated topology HTML synchronously and imports its pages; the first page
		/// gets the overview bookmark name and logos without the line. An IOException shows a
		/// warning and sets _isCanceled, so later steps do nothing.
		/// </summary>
		private void CreateReportOverview(string temporaryFolderPath)
		{
			if (_isCanceled)
			{
				return;
			}

			var htmlFilePath = _pdfProjectOverviewGenerator.GenerateProjectTopologyHtmlFile(temporaryFolderPath);
			var pdfFilePath = _htmlToPdfConverter.GeneratePdfFromHtml(htmlFilePath);
			try
			{
				using (PdfSharp.Pdf.PdfDocument pdfDeviceDoc = PdfSharp.Pdf.IO.PdfReader.Open(pdfFilePath, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import))
				{
					for (int index = 0; index < pdfDeviceDoc.Pages.Count; index++)
					{
						PdfPageWrapper currentPage = CreatePage(null, pdfDeviceDoc.Pages[index]);

						if (index == 0)
						{
							currentPage.IsBookmarkPage = true;
							currentPage.BookmarkName = BookmarkReportOverview;
							CreateReportHeader(currentPage, false);
						}
					}
				}
			}
			catch (IOException)
			{
				string message = _localizeService.GetLocalizedStringByKey(ResourceCategory.FdtPublic, "PdfReport_Text_ErrorMessage");
				ServiceLocator.Current.GetInstance<IMessageBoxService>().Show(message, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				_isCanceled = true;
			}
		}

		/// <summary>
		/// Converts the active node's main HTML page synchronously and imports it as the report's
		/// first pages.
		/// </summary>
		private void CreateDevicePageAsFirstPage(string htmlFilePath)
		{
			if (_isCanceled)
			{
				return;
			}
			var pdfFilePath = _htmlToPdfConverter.GeneratePdfFromHtml(htmlFilePath);
			AppendDevicePdfPage(_fdtProject.ActiveNode, pdfFilePath);
		}

		private void Dispose(bool dispose)
		{
			if (!dispose)
			{
				return;
			}
			if (_pdfDocument != null)
			{
				_pdfDocument.Dispose();
			}
		}

		/// <summary>
		/// Writes the left and centre footer on each page at the same height, derived from the
		/// measured height of sample text. The centre text is confined between the end of the left
		/// text plus the left text margin and page.Right minus the width of 100 of 200.
		/// </summary>
		private void DrawPageFooterLeftAndCenter()
		{
			if (_isCanceled)
			{
				return;
			}
			XFont textFont = new XFont(_headerFooterBookmarkFontFamily, 9,
									   XFontStyle.Regular, _options);
			if (_pages.Count > 0)
			{

				XSize emptySize = EstimateTextSize(textFont);
				foreach (PdfPageWrapper page in _pages)
				{
					if(_isCanceled)
					{
						return;
					}
					string footerLeft = PdfReportSettingsConverter.GetInfoByPdfReportSettings(_pdfReportSettings.FooterLeft, page);
					XSize textSize = page.DrawString(footerLeft, textFont, new Point(page.LeftMargin, page.PageSize.Height - emptySize.Height - PdfReportSettings.TextMargin.Bottom - HeaderAndFooterExtraMargin), 0);

					XSize pageSize = EstimateTextSize(textFont, "100 of 200");
					string centerPart = PdfReportSettingsConverter.GetInfoByPdfReportSettings(_pdfReportSettings.FooterCenter, page);
					page.DrawStringToCenter(centerPart, textFont, new Point(page.PageSize.Width / 2, page.PageSize.Height - emptySize.Height - PdfReportSettings.TextMargin.Bottom - HeaderAndFooterExtraMargin), page.LeftMargin + textSize.Width + PdfReportSettings.TextMargin.Left, page.Right - pageSize.Width);
				}
			}
		}

		/// <summary>
		/// Draws each enabled logo that has a UriSource at the current position: the application
		/// logo at the left margin, the company logo right-aligned at page.Right. It then moves
		/// down by the logo height when either logo option is on.
		/// </summary>
		private void DrawPageLogo(PdfPageWrapper page)
		{
			if (_pdfReportSettings.PrintApplicationLogo && _oemSettings.PDFReportApplicationLogo.UriSource != null)
			{
				page.DrawImage(_oemSettings.PDFReportApplicationLogo, new Point(page.LeftMargin, page.CurrentPos));
			}

			if (_pdfReportSettings.PrintCompanyLogo && _oemSettings.PDFReportCompanyLogo.UriSource != null)
			{
				page.DrawImage(_oemSettings.PDFReportCompanyLogo, new Point(page.Right, page.CurrentPos), true);
			}
			if (HasPageLogo())
			{
				page.MoveCurrentPos(GetLogoMaxHeight());
			}
		}

		/// <summary>
		/// Returns 0 when neither logo has a source, the larger height when both do, and otherwise
		/// the height of the one present; heights 40 and 60 give 60.
		/// </summary>
		private double GetLogoMaxHeight()
		{
			if (_oemSettings.PDFReportApplicationLogo.UriSource == null && _oemSettings.PDFReportCompanyLogo.UriSource == null)
			{
				return 0;
			}

			if (_oemSettings.PDFReportApplicationLogo.UriSource != null && _oemSettings.PDFReportCompanyLogo.UriSource != null)
			{
				return Math.Max(_oemSettings.PDFReportApplicationLogo.Height, _oemSettings.PDFReportCompanyLogo.Height);
			}

			return _oemSettings.PDFReportCompanyLogo.UriSource == null
					   ? _oemSettings.PDFReportApplicationLogo.Height
					   : _oemSettings.PDFReportCompanyLogo.Height;
		}

		private bool HasPageLogo()
		{
			return _pdfReportSettings.PrintApplicationLogo || _pdfReportSettings.PrintCompanyLogo;
		}

		/// <summary>
		/// Right-aligns the right header and footer by subtracting each text's measured width from
		/// page.Right. The header sits at TextMargin.Top plus 6, and the footer's height comes from
		/// its own measured text.
		/// </summary>
		private void DrawPageHeaderAndFooterRight()
		{
			XFont textFont = new XFont(_headerFooterBookmarkFontFamily, 9,
									   XFontStyle.Regular, _options);
		
			foreach (PdfPageWrapper page in _pages)
			{
				if (_isCanceled)
				{
					return;
				}
				string headerRight = PdfReportSettingsConverter.GetInfoByPdfReportSettings(_pdfReportSettings.HeaderRight, page);
				XSize headerRightSize = EstimateTextSize(textFont, headerRight);
				page.DrawString(headerRight, textFont, new Point(page.Right - headerRightSize.Width, PdfReportSettings.TextMargin.Top + HeaderAndFooterExtraMargin), 0);

				string footerRight = PdfReportSettingsConverter.GetInfoByPdfReportSettings(_pdfReportSettings.FooterRight, page);
				XSize footerRightSize = EstimateTextSize(textFont, footerRight);
				page.DrawString(footerRight, textFont, new Point(page.Right - footerRightSize.Width, page.PageSize.Height - footerRightSize.Height - PdfReportSettings.TextMargin.Bottom - HeaderAndFooterExtraMargin), 0);
			}
		}

		/// <summary>
		/// A title longer than 83 characters is cut to 80 plus an ellipsis, so 90 characters become
		/// 83. The centre title is confined like the footer, between the left text's end plus
		/// margin and page.Right minus the right header width. CurrentPos then moves by the header
		/// height and one line, so later content starts below the header.
		/// </summary>
		private void DrawPageTitle(PdfPageWrapper page, string title)
		{
			if (title.Length > 83)
			{
				title = title.Substring(0, 80) + "...";
			}
			XFont textFont = new XFont(_headerFooterBookmarkFontFamily, 9,
									   XFontStyle.Regular, _options);
			string headerLeft = PdfReportSettingsConverter.GetInfoByPdfReportSettings(_pdfReportSettings.HeaderLeft, page);
			XSize leftPartTextSize = page.DrawString(headerLeft, textFont, new Point(page.LeftMargin, PdfReportSettings.TextMargin.Top + HeaderAndFooterExtraMargin), 0);

			string headerRight = PdfReportSettingsConverter.GetInfoByPdfReportSettings(_pdfReportSettings.HeaderRight, page);
			XSize rightPartSize = EstimateTextSize(textFont, headerRight);
			page.DrawStringToCenter(title, textFont, new Point(page.PageSize.Width / 2, PdfReportSettings.TextMargin.Top + HeaderAndFooterExtraMargin), page.LeftMargin + leftPartTextSize.Width + PdfReportSettings.TextMargin.Left, page.Right - rightPartSize.Width);

			page.MoveCurrentPos(leftPartTextSize.Height);
			page.MoveToNextLine();
		}

		/// <summary>
		/// Measures with the first page's graphics. Empty or null text is replaced by a sample
		/// word, so the result still gives a usable line height.
		/// </summary>
		private XSize EstimateTextSize(XFont textFont, string text = "")
		{
			string textUsedToEstimate = text;
			if (string.IsNullOrEmpty(textUsedToEstimate))
			{
				textUsedToEstimate = "hello";
			}

			return _pages[0].Graphics.MeasureString(textUsedToEstimate, textFont);
		}

		/// <summary>
		/// Returns the first page flagged as a bookmark page with that name, or null.
		/// </summary>
		private PdfPageWrapper FindBookmarkPage(string name)
		{
			return _pages.ToArray().FirstOrDefault(page => page.IsBookmarkPage && page.BookmarkName == name);
		}

		/// <summary>
		/// Collects descendants depth-first into one list, each child directly before its own
		/// subtree. A child is a node whose ParentDtmId equals the parent's DtmId and which has a
		/// DtmId; the parent itself is not added.
		/// </summary>
		private List<INetworkInfo> GatherChildren(INetworkInfo parent, List<INetworkInfo> children = null)
		{
			if (children == null)
			{
				children = new List<INetworkInfo>();
			}

			foreach (var childNode in _fdtProject.Nodes.Where(x => x.ParentDtmId == parent.DtmId && !string.IsNullOrEmpty(x.DtmId)).ToList())
			{
				children.Add(childNode);
				GatherChildren(childNode, children);
			}

			return children;
		}

		/// <summary>
		/// Raises Progress with the current percentage; the event starts with an empty handler, so
		/// it can be invoked without a null check.
		/// </summary>
		private void OnProgress(string message)
		{
			var progressEventArgs = new ProgressEventArgs(ProgressEventArgs.ProgressType.PDFReportExport, _currentProgress, message, true);
			Progress(this, progressEventArgs);
		}

		/// <summary>
		/// Empty when the header-center setting is the device-name key; otherwise the converter's
		/// text for that setting and page.
		/// </summary>
		private string GetProjectTitle(PdfPageWrapper page)
		{
			if (_pdfReportSettings.HeaderCenter.Equals("OptionDialog_Text_OptionDeviceNameKey"))
			{
				return string.Empty;
			}
			return PdfReportSettingsConverter.GetInfoByPdfReportSettings(_pdfReportSettings.HeaderCenter, page);
		}

		private void SaveReport(string saveLocation)
		{
			if (_isCanceled)
			{
				return;
			}
			_pdfDocument.Save(saveLocation);
		}

		/// <summary>
		/// Opens the saved file with its associated application. A Win32Exception, such as when no
		/// association exists, falls back to the Open With dialog.
		/// </summary>
		private void ViewReport(string saveLocation)
		{
			try
			{
				if (_isCanceled)
				{
					return;
				}
				Process.Start(saveLocation);
			}
			catch (Win32Exception)
			{
				ShowOpenWithDialog(saveLocation);
			}
		}
		#endregion
	}
}
