/*
 * Holds a window caption together with a flag telling whether that caption is an application ID;
 * both values are fixed at construction.
 */
namespace MelmeNix.Application.Services
{
	internal class WindowCaption
	{
		#region Fields

		private readonly string _caption;
		private readonly bool _isApplicationId;

		#endregion

		#region Constructor

		public WindowCaption(string caption, bool applicationId)
		{
			_caption = caption;
			_isApplicationId = applicationId;
		}

		#endregion

		#region Properties

		public string Caption => _caption;

		public bool IsApplicationId => _isApplicationId;

		#endregion
	}
}
