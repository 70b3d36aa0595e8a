using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;

namespace MelmeNix.Application.ApplicationViews.Model
{
	/// <summary>
	///  The class is derived from NetworkInfo to adapt the term 'project' to the framework.
	///  The 'status notes' and 'project notes' are the same thing when the target device is a project.
	/// </summary>
	public class NetworkRootNode : NetworkInfo
	{
		/// <summary>
		///  The project service.
		/// </summary>
		private readonly IProjectService _projectService;

		/// <summary>
		///  Initializes a new instance of the <see cref="NetworkRootNode"/> class.
		/// </summary>
		public NetworkRootNode(ILocalizeService localizeService, IDTMListItem dtmListItem, IProjectService projectService)
			: base(localizeService, dtmListItem, null)
		{
			_projectService = projectService;

			IsRootNode = true;
		}

		/// <summary>
		/// The root node keeps its notes as the project description: empty notes become an empty
		/// array, and anything else becomes a single line.
		/// </summary>
		protected override void SetDtmNotes(string value)
		{
			_projectService.Description = string.IsNullOrEmpty(value) ? new string[] { } : new[] { value };
		}

		public override void UpdateDtmNotes()
		{
			// The lines are joined with line breaks. Example: the lines "a" and "b" become
			// "a", a line break, then "b".
			string[] notes = _projectService.Description;

			DtmNotes = string.Join(System.Environment.NewLine, notes);
		}
	}
}
