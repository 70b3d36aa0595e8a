/*
 * Collects about-box data for one assembly from its custom attributes into typed fields and four
 * display lines. Callers pass attributes one at a time to AddAttribute, and GetFormattedInfo later
 * prints the lines under the file name. Standard assembly attributes fill the lines until the
 * first AboutInfo1 to AboutInfo4 attribute arrives. From then on, the lines are cleared once and
 * only those four attributes write them. Icon attributes come from a path, an Image or an Icon and
 * are shrunk into a bitmap of at most 48 by 48 pixels, with paths looked up through the
 * configuration file manager service. Equality and hashing use only the file, title and company.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using Callalor.DDP.DesktopServices.AboutBoxManager;
using Callalor.DDP.DesktopServices.ConfigurationFileManager;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.Logging.EventSchema;

namespace Callalor.DDP.AboutBoxManager
{
    /// <summary>
    /// Description of DDPAssemblyComponentInfo.
    /// </summary>
    public class DDPAssemblyComponentInfo: DDPComponentInfo
    {
        /// <summary>
        /// All four about-box lines start as empty strings rather than null, so the concatenations
        /// in AddAttribute that read a line back begin from empty text. The associated file list is
        /// created here so AddAssociatedFile can append straight away.
        /// </summary>
        public DDPAssemblyComponentInfo()
        {
            advancedComponent = false;
            aboutBoxInfos = new String[4];
            aboutBoxInfos[0] = String.Empty;
            aboutBoxInfos[1] = String.Empty;
            aboutBoxInfos[2] = String.Empty;
            aboutBoxInfos[3] = String.Empty;
            associatedFiles = new ArrayList();
        }

        /// <summary>
        /// Becomes true with the first AboutInfo1 to AboutInfo4 attribute and never goes back to
        /// false. While it is true, the standard assembly attributes still fill their fields but no
        /// longer write the about-box lines.
        /// </summary>
        protected bool assemblyDDP;
        protected string assemblyFile;
        protected string assemblyTitle;
        protected string assemblyDesc;
        protected string assemblyConfig;
        protected string assemblyCompany;
        protected string assemblyProduct;
        protected string assemblyCopyright;
        protected string assemblyTrademark;
        protected string assemblyVersion;
        protected string assemblyLastWriteDate;
        /// <summary>
        /// Plain text set and read through ExtraInfo, kept apart from the IExtraInfo object held in
        /// extraInfoInstance.
        /// </summary>
        protected String extraInfoType;
        /// <summary>
        /// Upper bound for the icon bitmap: FetchBitmap and LoadBitmapFromPath clamp each side to
        /// these values, and for .ico files it is also the size requested from the icon stream.
        /// </summary>
        protected Size iconSize = new Size(48, 48);
        protected bool advancedComponent;
        protected string[] aboutBoxInfos;
        protected Bitmap mainImage;
        protected ArrayList associatedFiles;
        protected IExtraInfo extraInfoInstance;
        /// <summary>
        /// Set only by FetchBitmap and LoadBitmapFromPath; it is null until an icon attribute is
        /// handled and is reset to null when an icon path cannot be found.
        /// </summary>
        private Bitmap _iconBitmap;
        #region public Properties
        /// <summary>
        /// Read-only; the flag changes only inside AddAttribute when an AboutInfo1 to AboutInfo4
        /// attribute is seen.
        /// </summary>
        public bool IsDDPAssembly
        {
            get { return assemblyDDP; }
        }

        /// <summary>
        /// The name of the asssembly.
        /// </summary>
        public String Title
        {
            get { return assemblyTitle; }
            // Setting Title changes only the field; an about-box line already built from the title
            // in AddAttribute is not updated. The same holds for the other setters below.
            set { assemblyTitle = value; }
        }

        /// <summary>
        /// The file of the assembly.
        /// </summary>
        public String File
        {
            get { return assemblyFile; }
            set { assemblyFile = value; }
        }

        /// <summary>
        /// The assembly description.
        /// </summary>
        public String Description
        {
            get { return assemblyDesc; }
            set { assemblyDesc = value; }
        }

        /// <summary>
        /// The assembly configuration.
        /// </summary>
        public String Configuration
        {
            get { return assemblyConfig; }
            set { assemblyConfig = value; }
        }

        /// <summary>
        /// The assembly company.
        /// </summary>
        public String Company
        {
            get { return assemblyCompany; }
            set { assemblyCompany = value; }
        }

        public String Product
        {
            get { return assemblyProduct; }
            set { assemblyProduct = value; }
        }

        /// <summary>
        /// The assembly copyright.
        /// </summary>
        public String Copyright
        {
            get { return assemblyCopyright; }
            set { assemblyCopyright = value; }
        }

        public String TradeMark
        {
            get { return assemblyTrademark; }
            set { assemblyTrademark = value; }
        }

        /// <summary>
        /// The assembly version.
        /// </summary>
        public String Version
        {
            get { return assemblyVersion; }
            set { assemblyVersion = value; }
        }

        /// <summary>
        /// The assembly last write date.
        /// </summary>
        public String Date
        {
            get { return assemblyLastWriteDate; }
            set { assemblyLastWriteDate = value; }
        }

        /// <summary>
        /// The information normally only shows up if the user clicks the advanced
        /// button.
        /// </summary>
        public bool Advanced
        {
            get { return advancedComponent; }
            set { advancedComponent = value; }
        }

        /// <summary>
        /// The icon for the component.  This could return null.
        /// </summary>
        public Bitmap Icon
        {
            get { return this._iconBitmap; }
        }
        /// <summary>
        /// Filled only when AddAttribute receives an AboutLegalStatement attribute; there is no
        /// setter, so it stays null otherwise.
        /// </summary>
        protected string m_aboutLegalStatement;
        public String LegalStatement
        {
            get { return this.m_aboutLegalStatement; }
        }

        /// <summary>
        /// The main image for the product.
        /// </summary>
        public Bitmap MainImage
        {
            get { return mainImage; }
            // AddAttribute also replaces this for AboutMainImage and AboutImage attributes, so
            // whichever is handled last wins.
            set { mainImage = value; }
        }

        /// <summary>
        /// The extra visual information that a component could use to show up in the extra tab.
        /// </summary>
        public String ExtraInfo
        {
            get { return extraInfoType; }
            set { extraInfoType = value; }
        }
        #endregion

        /// <summary>
        /// Set the string displayed in the about box.  The index identifies which about box
        /// Line this belongs in.
        /// </summary>
        /// <param name="info">New About box info replaces the old one.</param>
        /// <param name="index">Must fall within the expected range or an argument out of range exception is
        /// thrown.</param>
        public void AddAboutBoxInfo(String info, int index)
        {
            // The bounds come from the array itself, so valid indexes are 0 to 3 as allocated in
            // the constructor; index 4 or -1 throws before anything is stored. A null info is
            // stored as is, and GetAboutBoxInfo later reads it as empty.
            if (aboutBoxInfos.GetLowerBound(0) > index ||
                index > aboutBoxInfos.GetUpperBound(0))
                throw new ArgumentOutOfRangeException("index", index,
                                                      "DDPAssemblyComponentInfo:AddAboutBoxInfo");
            aboutBoxInfos.SetValue(info, index);
        }

        /// <summary>
        /// Get the string displayed in the about box.  The index identifies which about box
        /// Line this belongs in.
        /// </summary>
        /// <param name="index">Must fall within the expected range or an argument out of range exception is
        /// thrown.</param>
        /// <returns>Value at the indicated index.</returns>
        public String GetAboutBoxInfo(int index)
        {
            if (aboutBoxInfos.GetLowerBound(0) > index ||
                index > aboutBoxInfos.GetUpperBound(0))
                throw new ArgumentOutOfRangeException("index", index,
                                                      "DDPAssemblyComponentInfo:GetAboutBoxInfo");
            // A slot holding null comes back as an empty string, so callers can concatenate
            // without checks.
            string returnValue = aboutBoxInfos.GetValue(index) as string ?? string.Empty;
            return returnValue;
        }

        /// <summary>
        /// Add a file to the associated files.
        /// </summary>
        /// <param name="file">The new associated file</param>
        public void AddAssociatedFile(String file)
        {
            // There is no duplicate or null check, so the same file added twice appears twice in
            // GetAssociatedFiles.
            associatedFiles.Add(file);
        }

        /// <summary>
        /// Get the associated files.
        /// </summary>
        /// <returns>An alway that has been made exactly large enough to fit in all the
        /// associated files.</returns>
        public String[] GetAssociatedFiles()
        {
            // Copies into a fresh array sized to the current count, so changing the returned array
            // leaves the internal list untouched. With no files added it returns an empty array,
            // not null.
            int count = associatedFiles.Count;
            string[] returnValue = new string[count];
            for (int i = 0; i < count; i++)
            {
                returnValue.SetValue(associatedFiles[i], i);
            }
            return returnValue;
        }

        /// <summary>
        /// Adds an attribute that maybe relevant.
        /// </summary>
        /// <param name="attribute">The attribute to add.</param>
        /// <returns>True if the attribute is one of the known ones.</returns>
        public bool AddAttribute(Object attribute)
        {
            // Null counts as not recognised. Each branch matches the exact attribute type or a
            // subclass of it. Standard attributes reach the final return true, recognised custom
            // ones the inner return true, and an unknown type returns false.
            if (attribute == null)
                return false;
            Type attType = attribute.GetType();
            // Start with the stuff that is specifically for the apps.
            if (attType == typeof (AssemblyTitleAttribute)
                || attType.IsSubclassOf(typeof (AssemblyTitleAttribute)))
            {
                AssemblyTitleAttribute tAttribute = attribute as AssemblyTitleAttribute;
                if (tAttribute != null)
                {
                    assemblyTitle = tAttribute.Title;
                    if (!assemblyDDP)
                        AddAboutBoxInfo(
                            tAttribute.Title + GetAboutBoxInfo(0), 0);
                }
            }
            else if (attType == typeof (AssemblyFileVersionAttribute)
                     || attType.IsSubclassOf(typeof (AssemblyFileVersionAttribute)))
            {
                AssemblyFileVersionAttribute gAttribute = attribute as AssemblyFileVersionAttribute;
                if (gAttribute != null)
                {
                    assemblyVersion = gAttribute.Version;
                    if (!assemblyDDP)
                        AddAboutBoxInfo(
                            GetAboutBoxInfo(0) + " (" + gAttribute.Version + ")", 0);
                }
            }
            else if (attType == typeof (AssemblyDescriptionAttribute)
                     || attType.IsSubclassOf(typeof (AssemblyDescriptionAttribute)))
            {
                AssemblyDescriptionAttribute tAttribute = attribute as AssemblyDescriptionAttribute;
                if (tAttribute != null)
                {
                    assemblyDesc = tAttribute.Description;
                    if (!assemblyDDP)
                        AddAboutBoxInfo(
                            tAttribute.Description, 2);
                }
            }
            else if (attType == typeof (AssemblyConfigurationAttribute)
                     || attType.IsSubclassOf(typeof (AssemblyConfigurationAttribute)))
            {
                // Configuration, product and trademark are stored only in their fields and never
                // reach the about-box lines.
                AssemblyConfigurationAttribute tAttribute = attribute as AssemblyConfigurationAttribute;
                if (tAttribute != null)
                    assemblyConfig = tAttribute.Configuration;
            }
            else if (attType == typeof (AssemblyCompanyAttribute)
                     || attType.IsSubclassOf(typeof (AssemblyCompanyAttribute)))
            {
                AssemblyCompanyAttribute tAttribute = attribute as AssemblyCompanyAttribute;
                if (tAttribute != null)
                {
                    assemblyCompany = tAttribute.Company;
                    if (!assemblyDDP)
                        AddAboutBoxInfo(
                            tAttribute.Company, 1);
                }
            }
            else if (attType == typeof (AssemblyProductAttribute)
                     || attType.IsSubclassOf(typeof (AssemblyProductAttribute)))
            {
                AssemblyProductAttribute tAttribute = attribute as AssemblyProductAttribute;
                if (tAttribute != null)
                    assemblyProduct = tAttribute.Product;
            }
            else if (attType == typeof (AssemblyCopyrightAttribute)
                     || attType.IsSubclassOf(typeof (AssemblyCopyrightAttribute)))
            {
                AssemblyCopyrightAttribute tAttribute = attribute as AssemblyCopyrightAttribute;
                if (tAttribute != null)
                {
                    assemblyCopyright = tAttribute.Copyright;
                    if (!assemblyDDP)
                        AddAboutBoxInfo(
                            tAttribute.Copyright, 3);
                }
            }
            else if (attType == typeof (AssemblyTrademarkAttribute)
                     || attType.IsSubclassOf(typeof (AssemblyTrademarkAttribute)))
            {
                AssemblyTrademarkAttribute tAttribute = attribute as AssemblyTrademarkAttribute;
                if (tAttribute != null)
                    assemblyTrademark = tAttribute.Trademark;
            }
            else
            {
                if (attType == typeof (AboutInfo1)
                    || attType.IsSubclassOf(typeof (AboutInfo1)))
                {
                    // The first AboutInfo attribute clears all four lines once through
                    // SetAssemblyDDP, discarding text the standard attributes wrote earlier. Later
                    // ones skip this because the flag is already set, so AboutInfo values already
                    // stored are kept. Standard attributes arriving afterwards no longer write
                    // lines, so the custom lines win regardless of attribute order.
                    if (!assemblyDDP)
                        assemblyDDP = SetAssemblyDDP();
                    AboutInfo1 tAttribute = attribute as AboutInfo1;
                    if (tAttribute != null)
                        AddAboutBoxInfo(
                            tAttribute.AttributeValue, 0);
                }
                else if (attType == typeof (AboutInfo2)
                         || attType.IsSubclassOf(typeof (AboutInfo2)))
                {
                    if (!assemblyDDP)
                        assemblyDDP = SetAssemblyDDP();
                    AboutInfo2 tAttribute = attribute as AboutInfo2;
                    if (tAttribute != null)
                        AddAboutBoxInfo(
                            tAttribute.AttributeValue, 1);
                }
                else if (attType == typeof (AboutInfo3)
                         || attType.IsSubclassOf(typeof (AboutInfo3)))
                {
                    if (!assemblyDDP)
                        assemblyDDP = SetAssemblyDDP();
                    AboutInfo3 tAttribute = attribute as AboutInfo3;
                    if (tAttribute != null)
                        AddAboutBoxInfo(
                            tAttribute.AttributeValue, 2);
                }
                else if (attType == typeof (AboutInfo4)
                         || attType.IsSubclassOf(typeof (AboutInfo4)))
                {
                    if (!assemblyDDP)
                        assemblyDDP = SetAssemblyDDP();
                    AboutInfo4 tAttribute = attribute as AboutInfo4;
                    if (tAttribute != null)
                        AddAboutBoxInfo(
                            tAttribute.AttributeValue, 3);
                }
                else if (attType == typeof (AboutIcon)
                   || attType.IsSubclassOf(typeof (AboutIcon)))
                {
                    AboutIcon tAttribute = attribute as AboutIcon;
                    // The value is treated as a file path and resolved by LoadBitmapFromPath,
                    // which throws when the configuration file manager service is not available.
                    if (tAttribute != null) LoadBitmapFromPath(tAttribute.AttributeValue);
                }
                else if (attType == typeof (AboutInfoIcon)
                         || attType.IsSubclassOf(typeof (AboutInfoIcon)))
                {
                    AboutInfoIcon tAttribute = attribute as AboutInfoIcon;
                    // The value may be a path, an Image or an Icon; FetchBitmap decides by its
                    // runtime type and throws ArgumentException for any other type.
                    if (tAttribute != null)
                        FetchBitmap(tAttribute.AttributeValue);
                }
                else if (attType == typeof(AboutMainImage)
                  || attType.IsSubclassOf(typeof(AboutMainImage)))
                {
                    AboutMainImage tAttribute = attribute as AboutMainImage;
                    // The attribute supplies the bitmap itself, which is stored as given with no
                    // resizing to iconSize.
                    if(tAttribute != null)
                        mainImage = tAttribute.AttributeValue;                    
                }
                else if (attType == typeof(AboutImage)
                   || attType.IsSubclassOf(typeof(AboutImage)))
                {
                    AboutImage tAttribute = attribute as AboutImage;
                    try
                    {
                        // Only the literal path is tried, whereas icon paths also search the bin
                        // and configuration folders; a missing file leaves mainImage unchanged.
                        if (tAttribute != null && System.IO.File.Exists(tAttribute.AttributeValue))
                        {
                            mainImage = (Bitmap)Bitmap.FromFile(tAttribute.AttributeValue);
                        }
                    }
                    catch (OutOfMemoryException ome)
                    {
                        // GDI+ reports a file that is not a valid image as OutOfMemoryException.
                        // The failure is reported and traced, and mainImage keeps its previous
                        // value; other exceptions from loading are not caught here.
                        string message = "AboutBoxManager cannot load bitmap " + tAttribute.AttributeValue;
                        ExceptionReport.DoReport(new Exception(message, ome));
                        TraceMessageEvent.Raise(message + "\n" + ome.Message);
                    }
                }
                else if (attType == typeof(AboutLegalStatement)
                      || attType.IsSubclassOf(typeof(AboutLegalStatement)))
                {
                    AboutLegalStatement tAttribute = attribute as AboutLegalStatement;
                    if (tAttribute != null) this.m_aboutLegalStatement = tAttribute.AttributeValue;
                }
                else
                    return false;
                // Every recognised custom attribute returns true, even when its value was null or
                // its image could not be loaded.
                return true;
            }
            return true;
        }

        /// <summary>
        /// Clears the four lines and sets the flag, then returns true so the caller can assign the
        /// result straight to assemblyDDP.
        /// </summary>
        private bool SetAssemblyDDP()
        {
            assemblyDDP = true;
            for (int i = 0; i < aboutBoxInfos.Length; i++)
                aboutBoxInfos.SetValue(String.Empty, i);
            return true;
        }

        /// <summary>
        /// Dispatches on the runtime type of the AboutInfoIcon value. A null value throws
        /// NullReferenceException at the first GetType call.
        /// </summary>
        private void FetchBitmap(Object attribute)
        {
            // An exact string is taken as a path and goes through the same lookup as AboutIcon.
            if (attribute.GetType().Equals(typeof (string)))
                LoadBitmapFromPath(attribute.ToString());
            else if (attribute.GetType().IsSubclassOf(typeof (Image)))
            {
                Image tImage = attribute as Image;
                if (tImage != null)
                {
                    // Each side is clamped to iconSize and the whole image is drawn into that
                    // rectangle, so it is scaled rather than cropped. A 64x32 image becomes a
                    // 48x32 bitmap with the picture squeezed horizontally, while a 16x16 image
                    // stays 16x16.
                    Size rSize = tImage.Size;
                    rSize.Height = Math.Min(rSize.Height, iconSize.Height);
                    rSize.Width = Math.Min(rSize.Width, iconSize.Width);
                    this._iconBitmap = new Bitmap(rSize.Width, rSize.Height);
                    Graphics tGraphics = Graphics.FromImage(this._iconBitmap);
                    tGraphics.DrawImage(tImage, new Rectangle(new Point(0), rSize));
                    tGraphics.Dispose();
                }
            }
            else if (attribute.GetType().Equals(typeof (Icon))
                     || attribute.GetType().IsSubclassOf(typeof (Icon)))
            {
                Icon tIcon = attribute as Icon;
                if (tIcon != null)
                {
                    // The same clamping applies as for images, with DrawIcon drawing the icon into
                    // the clamped rectangle.
                    Size rSize = tIcon.Size;
                    rSize.Height = Math.Min(rSize.Height, iconSize.Height);
                    rSize.Width = Math.Min(rSize.Width, iconSize.Width);
                    this._iconBitmap = new Bitmap(rSize.Width, rSize.Height);
                    Graphics tGraphics = Graphics.FromImage(this._iconBitmap);
                    tGraphics.DrawIcon(tIcon, new Rectangle(new Point(0), rSize));
                    tGraphics.Dispose();
                }
            }
            else
          throw new System.ArgumentException("The value provided by the AboutInfoIcon attribute has a wrong type.\nSupported types are string, Icon and Image.");
        }

        /// <summary>
        /// Loads a bitmap based on the file path provided and try's to fit it into the confines of the size
        /// bitmap size requirements.
        /// </summary>
        /// <param name="path">The bitmap file to load.</param>
        private void LoadBitmapFromPath(String path)
        {
            // The service is needed even when path already names an existing file, because it is
            // queried before the path is checked.
            IConfigurationFileManager ConfigurationFileManager = ServiceManager.GetInstance().QueryService(
                    ConfigurationFileManagerService.GUID) as IConfigurationFileManager;
            if (ConfigurationFileManager == null)
            {
                throw new DDPApplicationException("IConfigurationFileManager not available !");
            }

            // Lookup order is the path as given, then combined with BinPath, then with
            // ConfigDirectoryPath. The last candidate is kept whether or not it exists, and the
            // check below decides.
            string iconFilePath = path;
            if (!System.IO.File.Exists(iconFilePath))
            {
                iconFilePath = System.IO.Path.Combine(ConfigurationFileManager.BinPath, path);
                if (!System.IO.File.Exists(iconFilePath))
                {
                    iconFilePath = System.IO.Path.Combine(ConfigurationFileManager.ConfigDirectoryPath, path);
                }
            }

            // When no candidate exists, any icon loaded earlier is discarded and Icon returns
            // null.
            if(!System.IO.File.Exists(iconFilePath))
            {
                this._iconBitmap = null;
                return;
            }
            
            // The extension check ignores case, so .ICO and .ico both take the icon route.
            if (string.Compare(System.IO.Path.GetExtension(iconFilePath), ".ico", true) == 0)
            {
                using (System.IO.StreamReader sr = new System.IO.StreamReader(iconFilePath))
                {
                    // Asks the icon stream for its 48x48 entry, which need not be exactly that
                    // size, so the size is still clamped before drawing.
                    using (Icon tIcon = new Icon(sr.BaseStream, iconSize.Width, iconSize.Height))
                    {
                        Size rSize = tIcon.Size;
                        rSize.Height = Math.Min(rSize.Height, iconSize.Height);
                        rSize.Width = Math.Min(rSize.Width, iconSize.Width);
                        // The result is a new bitmap independent of tIcon and the stream, so both
                        // can be disposed when the using blocks end.
                        this._iconBitmap = new Bitmap(rSize.Width, rSize.Height);
                        using (Graphics tGraphics = Graphics.FromImage(this._iconBitmap))
                        {
                            tGraphics.DrawIcon(tIcon, new Rectangle(new Point(0), rSize));
                        }
                    }
                }
            }
            else
            {
                // The source image is copied into a new bitmap and then disposed, so the file is
                // not held open after loading. The size follows the same clamping as the icon
                // branch.
                using (Image resImage = Image.FromFile(iconFilePath))
                {
                    Size rSize = resImage.Size;
                    rSize.Height = Math.Min(rSize.Height, iconSize.Height);
                    rSize.Width = Math.Min(rSize.Width, iconSize.Width);
                    this._iconBitmap = new Bitmap(rSize.Width, rSize.Height);
                    using (Graphics tGraphics = Graphics.FromImage(this._iconBitmap))
                    {
                        tGraphics.DrawImage(resImage, new Rectangle(new Point(0), rSize));
                    }
                }
            }
        }

        /// <summary>
        /// Equals is true if the file are the same and 
        /// the titles are the same and the companies are 
        /// the same.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Only objects of this class or a subclass can be equal. The three fields are compared
            // with ordinal string equality, and two nulls count as equal. Other fields such as the
            // version are ignored, so two builds of the same file compare equal.
            DDPAssemblyComponentInfo objInfo = obj as DDPAssemblyComponentInfo;
            if (objInfo != null)
            {
                bool returnValue = (objInfo.assemblyFile == assemblyFile);
                returnValue = returnValue && (objInfo.assemblyTitle == assemblyTitle);
                returnValue = returnValue && (objInfo.assemblyCompany == assemblyCompany);
                return returnValue;
            }
            return false;
        }

        /// <summary>
        /// Overridden to avoid compiler warnings.
        /// </summary>
        public override int GetHashCode()
        {
            // Built from the same fields that Equals compares, so equal instances hash alike.
            unchecked
            {
                // Starts at 17 and folds in each field with a multiplier of 31, a null field
                // adding 0. The unchecked block lets the product wrap instead of throwing in a
                // checked build.
                int hash = 17;
                hash = hash * 31 + (assemblyFile == null ? 0 : assemblyFile.GetHashCode());
                hash = hash * 31 + (assemblyTitle == null ? 0 : assemblyTitle.GetHashCode());
                hash = hash * 31 + (assemblyCompany == null ? 0 : assemblyCompany.GetHashCode());
                return hash;
            }
        }

        /// <summary>
        /// Prints the file name in brackets, then each non-empty about-box line in index order,
        /// every line ending with CRLF. For example, file a.dll with lines "App (1.2)", "", "Desc",
        /// "" gives "[a.dll]\r\nApp (1.2)\r\nDesc\r\n". A null File prints as "[]".
        /// </summary>
        public override String GetFormattedInfo(bool reduced)
        {
            String returnValue = String.Empty;
            returnValue += "[" + File + "]";
            returnValue += "\r\n";
            foreach (String info in aboutBoxInfos)
            {
                if (!String.IsNullOrEmpty(info))
                {
                    returnValue += info;
                    returnValue += "\r\n";
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Holds the IExtraInfo object exactly as assigned; nothing in this class creates one.
        /// </summary>
        public IExtraInfo ExtraInfoInstance
        {
            get
            {
                return extraInfoInstance;
            }
            set
            {
                extraInfoInstance = value;
            }
        }
    }
}
