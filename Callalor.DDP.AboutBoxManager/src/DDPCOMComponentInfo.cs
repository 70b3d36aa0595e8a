/*
 * Holds version-resource details of a COM component identified by its ProgID. AddFileInfo copies
 * ten fields from a FileVersionInfo, while ProgID, Language and Date are set separately through
 * their properties. GetFormattedInfo renders the data as text with labels loaded through
 * AboutBoxManager.LoadString. Equals and GetHashCode both key on the ProgID and the file version.
 */
using System.Diagnostics;

namespace Callalor.DDP.AboutBoxManager
{
    /// <summary>
    /// Description of DDPCOMComponentInfo.
    /// </summary>
    public class DDPCOMComponentInfo : DDPComponentInfo
    {
        /// <summary>
        /// All fields start null. A null value prints as empty text in GetFormattedInfo and matches
        /// another null in Equals.
        /// </summary>
        protected string componentProgID;
        protected string componentComments;
        protected string componentInternalName;
        protected string componentLanguage;
        protected string componentFile;
        protected string componentOriginalFileName;
        protected string componentProductVersion;
        protected string componentFileVersion;
        protected string componentProductName;
        protected string componentCompany;
        protected string componentSpecialBuildDesc;
        protected string componentPrivateBuildDesc;
        protected string componentTrademark;
        protected string componentLastWriteDate;

        public string ProgID
        {
            get { return componentProgID; }
            set { componentProgID = value; }
        }
        public string Comments
        {
            get { return componentComments; }
            set { componentComments = value; }
        }
        public string Company
        {
            get { return componentCompany; }
            set { componentCompany = value; }
        }
        public string FileVersion
        {
            get { return componentFileVersion; }
            set { componentFileVersion = value; }
        }
        public string InternalName
        {
            get { return componentInternalName; }
            set { componentInternalName = value; }
        }
        public string Language
        {
            get { return componentLanguage; }
            set { componentLanguage = value; }
        }
        public string LegalTrademarks
        {
            get { return componentTrademark; }
            set { componentTrademark = value; }
        }
        public string OriginalFilename
        {
            get { return componentOriginalFileName; }
            set { componentOriginalFileName = value; }
        }
        public string PrivateBuildDescription
        {
            get { return componentPrivateBuildDesc; }
            set { componentPrivateBuildDesc = value; }
        }
        public string ProductName
        {
            get { return componentProductName; }
            set { componentProductName = value; }
        }
        public string ProductVersion
        {
            get { return componentProductVersion; }
            set { componentProductVersion = value; }
        }
        public string Date
        {
            get { return componentLastWriteDate; }
            set { componentLastWriteDate = value; }
        }
        public string SpecialBuildDescription
        {
            get { return componentSpecialBuildDesc; }
            set { componentSpecialBuildDesc = value; }
        }

        /// <summary>
        /// Equals is true if the file are the same and 
        /// the titles are the same and the companies are 
        /// the same.
        /// </summary>
        public override bool Equals(object obj)
        {

            // Only the ProgID and file version take part, so the same component with a different
            // company or comments still compares equal. Comparisons are ordinal, and two nulls
            // match.
            DDPCOMComponentInfo objInfo = obj as DDPCOMComponentInfo;
            if (objInfo == null) return false;
            bool returnValue = (objInfo.componentProgID == componentProgID);
            returnValue = returnValue && (objInfo.componentFileVersion == componentFileVersion);
            return returnValue;
        }

        /// <summary>
        /// Overridden to avoid compiler warnings.
        /// </summary>
        public override int GetHashCode()
        {
            // Built from the ProgID and the file version, the same fields that Equals compares.
            unchecked
            {
                // A null field contributes 0. The first hash is multiplied by 31 before the second
                // is added, and the unchecked block lets the product wrap.
                int hash = (componentProgID == null) ? 0 : componentProgID.GetHashCode();
                return hash * 31 + ((componentFileVersion == null) ? 0 : componentFileVersion.GetHashCode());
            }
        }

        /// <summary>
        /// Starts with the ProgID line; each further line is two tabs, a localized label, two tabs
        /// and the value. With reduced set, only the file version line follows: ProgID X and
        /// version 1.0 give "X\r\n\t\t&lt;label&gt;\t\t1.0\r\n". Otherwise comments, internal name,
        /// original file name and product version come before that line. Product name, company,
        /// special build, private build and trademark come after it.
        /// </summary>
        public override string GetFormattedInfo(bool reduced)
        {
            string returnValue = string.Empty;
            returnValue += ProgID;
            returnValue += "\r\n";
            if (!reduced)
            {
                returnValue += "\t\t" + AboutBoxManager.LoadString("CommentsLabel");
                returnValue += "\t\t" + Comments;
                returnValue += "\r\n";
                returnValue += "\t\t" + AboutBoxManager.LoadString("InternalNameLabel");
                returnValue += "\t\t" + InternalName;
                returnValue += "\r\n";
                returnValue += "\t\t" + AboutBoxManager.LoadString("OrigFileNameLabel");
                returnValue += "\t\t" + OriginalFilename;
                returnValue += "\r\n";
                returnValue += "\t\t" + AboutBoxManager.LoadString("ProductVersionLabel");
                returnValue += "\t\t" + ProductVersion;
                returnValue += "\r\n";
            }
            returnValue += "\t\t" + AboutBoxManager.LoadString("FileVersionLabel");
            returnValue += "\t\t" + FileVersion;
            returnValue += "\r\n";
            if (!reduced)
            {
                returnValue += "\t\t" + AboutBoxManager.LoadString("ProductNameLabel");
                returnValue += "\t\t" + ProductName;
                returnValue += "\r\n";
                returnValue += "\t\t" + AboutBoxManager.LoadString("CompanyLabel");
                returnValue += "\t\t" + Company;
                returnValue += "\r\n";
                returnValue += "\t\t" + AboutBoxManager.LoadString("SpecialbuildLabel");
                returnValue += "\t\t" + SpecialBuildDescription;
                returnValue += "\r\n";
                returnValue += "\t\t" + AboutBoxManager.LoadString("PrivateBuildLabel");
                returnValue += "\t\t" + PrivateBuildDescription;
                returnValue += "\r\n";
                returnValue += "\t\t" + AboutBoxManager.LoadString("TrademarkLabel");
                returnValue += "\t\t" + LegalTrademarks;
                returnValue += "\r\n";
            }
            return returnValue;
        }

        /// <summary>
        /// Overwrites the ten version fields with the values from info, while ProgID, Language and
        /// Date keep their values. A null info throws NullReferenceException on the first property
        /// read.
        /// </summary>
        public void AddFileInfo(FileVersionInfo info)
        {
            Comments = info.Comments;
            Company = info.CompanyName;
            FileVersion = info.FileVersion;
            InternalName = info.InternalName;
            LegalTrademarks = info.LegalTrademarks;
            OriginalFilename = info.OriginalFilename;
            PrivateBuildDescription = info.PrivateBuild;
            ProductName = info.ProductName;
            ProductVersion = info.ProductVersion;
            SpecialBuildDescription = info.SpecialBuild;
        }
    }
}
