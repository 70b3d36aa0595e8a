/*
 * Opens an animation file to report its frame size. For AVI files it goes through the Video for
 * Windows calls in NativeAPI: it initialises the library, opens the file, gets a stream and reads
 * that stream's info. Any other file is loaded as a Bitmap. BitmapSize reads from whichever source
 * Open filled, so Open must succeed first. Close releases the native handles in reverse order,
 * zeroes each one and then calls AVIFileExit.
 */
using System;
using System.Drawing;

namespace Callalor.DDP.ProgressBar
{
    public class AnimationHelper
    {
        /// <summary>
        /// Returns false when the file does not exist or when any AVI call returns a nonzero code.
        /// After such a failure, handles opened earlier stay in their fields for Close to release.
        /// </summary>
        public bool Open(string fileName)
        {
            var info = new System.IO.FileInfo(fileName);
            if (info.Exists == false)
            {
                return false;
            }

            // The extension comparison is case-sensitive, so a ".AVI" file goes to the Bitmap
            // branch.
            if (info.Extension.CompareTo(".avi") == 0)
            {
                _avi = true;

                BaseUtils.NativeImplementation.NativeAPI.AVIFileInit();
                int code = BaseUtils.NativeImplementation.NativeAPI.AVIFileOpen(ref _aviFile, fileName, 0x20, 0);

                if (code != 0)
                {
                    return false;
                }

                code = BaseUtils.NativeImplementation.NativeAPI.AVIFileGetStream(_aviFile, out _aviStream, 0x73646976, 0);
                if (code != 0)
                {
                    return false;
                }

                // The struct is filled in place, and the size passed is its marshalled size.
                _streamInfo = new BaseUtils.NativeImplementation.NativeAPI.AVISTREAMINFO();
                code = BaseUtils.NativeImplementation.NativeAPI.AVIStreamInfo(_aviStream.ToInt32(), ref _streamInfo,
                                                                              System.Runtime.InteropServices.Marshal.
                                                                                  SizeOf(_streamInfo));

                if (code != 0)
                {
                    return false;
                }
            }
            else
            {
                _bitmap = new Bitmap(fileName);
            }

            return true;
        }

        /// <summary>
        /// Each handle is released in reverse order of acquisition (frame object, stream, file) and
        /// then zeroed, so a second call skips it. AVIFileExit is called in every case.
        /// </summary>
        public void Close()
        {
            if (_getObject != 0)
            {
                BaseUtils.NativeImplementation.NativeAPI.AVIStreamGetFrameClose(_getObject);
                _getObject = 0;
            }

            if (_aviStream != IntPtr.Zero)
            {
                BaseUtils.NativeImplementation.NativeAPI.AVIStreamRelease(_aviStream);
                _aviStream = IntPtr.Zero;
            }

            if (_aviFile != 0)
            {
                BaseUtils.NativeImplementation.NativeAPI.AVIFileRelease(_aviFile);
                _aviFile = 0;
            }

            BaseUtils.NativeImplementation.NativeAPI.AVIFileExit();
        }

        /// <summary>
        /// For AVI the width comes from rcFrame.Right and the height from the absolute value of
        /// rcFrame.Height; for example, Right 320 and Height -240 give 320x240. If Open never
        /// loaded a bitmap, the non-AVI branch throws NullReferenceException.
        /// </summary>
        public Size BitmapSize
        {
            get
            {
                if (_avi == true)
                {
                    return new Size(_streamInfo.rcFrame.Right,
                                    Math.Abs(_streamInfo.rcFrame.Height));
                }
                return new Size(_bitmap.Width, _bitmap.Height);
            }
        }

        #region Private Member Variables
        /// <summary>
        /// Set by Open's AVI branch; it selects which source BitmapSize reads.
        /// </summary>
        private bool _avi;
        private int _aviFile;
        private IntPtr _aviStream;
        private Bitmap _bitmap;
        private int _getObject;
        private BaseUtils.NativeImplementation.NativeAPI.AVISTREAMINFO _streamInfo;

        #endregion
    }
}
