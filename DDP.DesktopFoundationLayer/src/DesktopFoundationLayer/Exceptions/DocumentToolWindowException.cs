namespace Callalor.DDP.DesktopFoundationLayer.Exceptions
{
	#region using...
	using System;
	using Callalor.DDP.DesktopObjects.Windows;
	using Callalor.DDP.FoundationObjects.Exceptions;
	#endregion

	/// <summary>
	/// An exception raised while a tool or document window is created, shown or destroyed; it
	/// names the window concerned.
	/// </summary>
	public class DocumentToolWindowException : DDPApplicationException
	{
		private readonly string _message;
		private readonly Window _window;

		/// <summary>
		///	Construct a <see cref="DocumentToolWindowException"/> object given the exception which
		///	was the cause, a message and the window concerned.
		/// </summary>
		public DocumentToolWindowException(Exception innerException, string message, Window window)
			: base("DocumentToolWindowException", innerException)
		{
			_message = message;
			_window = window;
			FormatException();
		}

		/// <summary>
		/// The window concerned; may be null.
		/// </summary>
		public Window Window
		{
			get { return _window; }
		}

		protected override void FormatException()
		{
			base.FormatException();

			messageText = _message + "\n";
			if (_window != null)
			{
				messageText += "Window: " + _window.Name + "\n";
			}
		}
	}
}
