using System;
using System.Runtime.Serialization;
using MelmeNix.Runtime.Callbacks;

namespace SydaRio.FdtContainer.Fdt2DbAdapter
{
    /// <summary>
    /// Bitmap id and file name combination
    /// </summary>
    [Serializable]
    public class DtmBitmapItem : ISerializable
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DtmBitmapItem()
        {
        }

        #region Serialization implementation

        /// <summary>
        /// These short keys are stored in serialized data; renaming them makes earlier saved items
        /// unreadable.
        /// </summary>
        private const string BitmapIdId = "a";
        private const string FileNameId = "b";

        /// <summary>
        /// Serialization constructor
        /// </summary>
        /// <param name="info">Serialization information</param>
        /// <param name="context">Streaming context</param>
        /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="info"/> is null</exception>
        protected DtmBitmapItem(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            // Both values must be present in the stream; GetValue throws if a key is missing.
            this.BitmapId = (FdtImageId)info.GetValue(BitmapIdId, typeof(FdtImageId));
            this.FileName = (string)info.GetValue(FileNameId, typeof(string));
        }

        /// <summary>
        /// Serializes object data into a serialization stream
        /// </summary>
        /// <param name="info">Serilisation information</param>
        /// <param name="context">Streaming context</param>
        /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="info"/> is null</exception>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            info.AddValue(BitmapIdId, this.BitmapId);
            info.AddValue(FileNameId, this.FileName);
        }

        #endregion

        /// <summary>
        /// Gets or sets bitmap Id
        /// </summary>
        public FdtImageId BitmapId { get; set; }

        /// <summary>
        /// Gets or sets image file name
        /// </summary>
        public string FileName { get; set; }
    }
}
