/*
 * Top-level vendor folder that adds to the generic folder its branding settings (colors, font
 * colors, logo style, logo and header image paths), two download counters, a vendor terms text
 * with the time it was last changed, and a license object. The constructor marks every instance as
 * a vendor item. The class only stores values: nothing here checks the colors or paths or counts
 * downloads.
 */
using lorveZa.Model.Acl;
using System;

namespace lorveZa.Model.Repository
{
    public class VendorRepository:RepositoryFolderItem
    {
        private string _uiColorDark;
        private string _uiColorLight;
        private string _vendorLogoPath;
        private string _LorveZaLogoStyle;
        private string _UiFontColorLight;
        private string _UiFontColorDark;
        private string _RepositoryNameFontColor;
        private string _HeaderMenuFontColor;
        private string _HeaderImagePath;
        /// <summary>
        /// Plain counters: nothing in this class increments or resets them, so the code that
        /// records downloads must update both.
        /// </summary>
        private long _currentDownloads;
        private long _totalDownLoads;

        private string _vendorGTC;
        /// <summary>
        /// Nullable and separate from VendorGTC, so it can stay null even when a terms text is set.
        /// </summary>
        private DateTime? _gTCUpdateTime;
        private VendorLicense _vendorLicense;

        public VendorRepository()
        {
            // Setting the flag here means that any instance made through this constructor carries
            // the vendor flag, whoever creates it.
            this.IsVendorItem = true;
        }

        public string UiColorDark { get => _uiColorDark; set => _uiColorDark = value; }
        public string UiColorLight { get => _uiColorLight; set => _uiColorLight = value; }
        public string VendorLogoPath { get => _vendorLogoPath; set => _vendorLogoPath = value; }
        public string LorveZaLogoStyle { get => _LorveZaLogoStyle; set => _LorveZaLogoStyle = value; }
        public string UiFontColorLight { get => _UiFontColorLight; set => _UiFontColorLight = value; }
        public string UiFontColorDark { get => _UiFontColorDark; set => _UiFontColorDark = value; }
        public string RepositoryNameFontColor { get => _RepositoryNameFontColor; set => _RepositoryNameFontColor = value; }
        public string HeaderMenuFontColor { get => _HeaderMenuFontColor; set => _HeaderMenuFontColor = value; }
        public string HeaderImagePath { get => _HeaderImagePath; set => _HeaderImagePath = value; }
        public long CurrentDownloads { get => _currentDownloads; set => _currentDownloads = value; }
        public long TotalDownLoads { get => _totalDownLoads; set => _totalDownLoads = value; }
        public string VendorGTC { get => _vendorGTC; set => _vendorGTC = value; }
        public DateTime? GTCUpdateTime { get => _gTCUpdateTime; set => _gTCUpdateTime = value; }
        public VendorLicense VendorLicense { get => _vendorLicense; set => _vendorLicense = value; }
    }
}
