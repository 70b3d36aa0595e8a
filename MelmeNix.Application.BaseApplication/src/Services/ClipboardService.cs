namespace MelmeNix.Application.Services
{
    using System.Windows.Forms;
    using System.ComponentModel.Composition;
    using MelmeNix.Application.Infrastructure;

    /// <summary>
    /// Implementation of <see cref="IClipboardService"/>.
    /// </summary>
    [Export(typeof(IClipboardService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class ClipboardService : IClipboardService
    {
        /// <summary>
        /// The clipboard utility
        /// </summary>
        private IClipboardUtility _clipboardUtility;

        /// <summary>
        /// Initializes a new instance of the <see cref="ClipboardService" /> class.
        /// </summary>
        /// <param name="clipboardUtility">The clipboard utility.</param>
        [ImportingConstructor]
        public ClipboardService(IClipboardUtility clipboardUtility)
        {
            _clipboardUtility = clipboardUtility;
        }

        /// <summary>
        /// Gets or sets the <see cref="DtmNode"/>.
        /// </summary>
        public Fdt.Frame.ImportExport.DtmNode Data
        {
            get
            {
                // The clipboard utility may return null when nothing can be read, so every failure
                // path yields null rather than throwing.
                IDataObject dataObject = _clipboardUtility.GetDataObject();

                if (dataObject == null)
                {
                    return null;
                }

                // Only nodes wrapped in ClipboardDtmNode are recognised, so plain text or other
                // formats on the clipboard read as no node.
                if (!dataObject.GetDataPresent(typeof(ClipboardDtmNode)))
                {
                    return null;
                }

                ClipboardDtmNode clipboardData = (ClipboardDtmNode)dataObject.GetData(typeof(ClipboardDtmNode));
                if (clipboardData != null)
                {
                    return clipboardData.DtmNode;
                }

                return null;
            }

            set
            {
                // The node is always wrapped, even when value is null, so the getter sees a
                // wrapper whose DtmNode is null and returns null.
                ClipboardDtmNode clipboardData = new ClipboardDtmNode();
                clipboardData.DtmNode = value;

                // Copy the data to the clipboard.
                _clipboardUtility.SetDataObject(clipboardData, copy: false, retryTimes: 5, retryDelay: 200);
            }
        }

        /// <summary>
        /// Sets the text.
        /// </summary>
        /// <param name="text">The text.</param>
        public void SetText(string text)
        {
            // With copy set to false the text is not meant to outlive the application; the utility
            // retries 5 times at 200 ms apart, so a busy clipboard can block the caller for about
            // a second.
            _clipboardUtility.SetDataObject(text, copy: false, retryTimes: 5, retryDelay: 200);
        }
    }
}
