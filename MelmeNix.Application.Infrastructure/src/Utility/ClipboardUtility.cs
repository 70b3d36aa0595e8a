/*
 * MEF-exported wrapper around the Windows Forms clipboard that turns the caught clipboard failures
 * into quiet results instead of exceptions.
 */
using System;
using System.ComponentModel.Composition;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace MelmeNix.Application.Infrastructure.Utility
{
    [Export(typeof(IClipboardUtility))]
    public class ClipboardUtility : IClipboardUtility
    {
        public IDataObject GetDataObject()
        {
            try
            {
                return Clipboard.GetDataObject();
            }
            catch (ExternalException)
            {
                return null;
            }
            catch (ThreadStateException)
            {
                return null;
            }
        }

        public void SetDataObject(object data, bool copy, int retryTimes, int retryDelay)
        {
            try
            {
                Clipboard.SetDataObject(data, copy, retryTimes, retryDelay);
            }
            catch (ExternalException)
            {
            }
            catch (ThreadStateException)
            {
            }
            catch (ArgumentNullException)
            {
            }
        }
    }
}
