using System.Windows.Forms;

namespace MelmeNix.Runtime.ActiveX
{
    /// <summary>
    /// Hosts the ActiveX control of a DTM user interface by its class id.
    /// </summary>
    public class ActiveXHost : AxHost
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveXHost"/> class.
        /// </summary>
        /// <param name="classId">The class id of the ActiveX control.</param>
        public ActiveXHost(string classId) : base(classId)
        {
        }
    }
}
