using System.Drawing;
using MelmeNix.Runtime.ActiveX;

namespace MelmeNix.Application.Presentations
{
	/// <summary>
	/// Extended OCX host class.
	/// </summary>
	internal class DTMActiveXHost : ActiveXHost
	{
		#region Constructor

		/// <summary>
		/// Creates the DTM ActiveX Host.
		/// </summary>
		/// <param name="guid">The guid.</param>
		public DTMActiveXHost(string guid) : base(guid)
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the size of the default.
		/// </summary>
		/// <value>
		/// The size of the default.
		/// </value>
		public new Size DefaultSize => base.DefaultSize;

	    /// <summary>
	    /// Exposes the base class's GetOcx through this host type.
	    /// </summary>
	    public object GetOcx()
	    {
	        return base.GetOcx();
	    }
	    #endregion
	}
}
