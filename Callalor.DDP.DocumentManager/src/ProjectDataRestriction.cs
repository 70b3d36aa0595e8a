namespace Callalor.DDP.DocumentManager
{
	using System;
	
	/// <summary>
	/// Delegate for BeforeProjectClosed Event.
	/// </summary>
	public delegate void BeforeProjectClosed();
	
	/// <summary>
	/// Delegate for BeforeProjectSaved Event.
	/// </summary>   
	public delegate void BeforeProjectSaved();

	/// <summary>
	/// Delegate for AfterProjectOpened Event.
	/// </summary>
	public delegate void AfterProjectOpened(string documentsXml);
}
