/*
 * A list row for a local DTM to upload. It keeps the IDtmInfo and creates a matching
 * UploadDtmSetupInformation from that same object, which builds its summary from it.
 */
using MelmeNix.Application.Infrastructure;


namespace MelmeNix.Application.lorveZa.Integration.Interface.Model
{
    public class UploadDtmEntry : DtmEntry
    {
        #region Public Constructors

        public UploadDtmEntry(IDtmInfo dtmInfo)
        {
            DtmInfo = dtmInfo;
            UploadSetupInformation = new UploadDtmSetupInformation(dtmInfo);
        }

        #endregion Public Constructors

        #region Public Properties

        public IDtmInfo DtmInfo { get; set; }

        public UploadDtmSetupInformation UploadSetupInformation { get; set; }

        #endregion Public Properties
    }
}
