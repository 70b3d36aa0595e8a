namespace Callalor.DDP.DesktopServices.DesktopPerspectiveManager
{
    /// <summary>
    /// Persist section an parameter identifiers that are used in Perspectives
    /// </summary>
    public class PerspectivesConstants
    {
        /// <summary>
        /// Default Perspective
        /// </summary>
        public static readonly string DefaultPerspectiveID = "{D88E6C60-FA64-4e01-B79D-6FA9CAA39A10}";
        /// <summary>
        ///  Persistence Section ID
        /// </summary>
        public static readonly string PersistenceSectionID = "{B1B86364-3D96-487c-BDF6-8205DD619500}";
        /// <summary>        
        /// key used to identify the default perspective id at startup
        /// </summary> 
        public static readonly string DefaultPerspectiveParamID = "DefaultPerspective";
        /// <summary>
        /// key used to identify the last active perspective at startup
        /// </summary>
        public static readonly string LastActivePerspectiveParamID = "LastActivePerspective";
        /// <summary>
        /// key used to identify if the perspectives are saved on exit
        /// </summary>
        public static readonly string PerspectivesAutoSaveParamID = "PerspectivesAutoSave";
        /// <summary>
        /// mandatory perspective guid
        /// </summary>
        public static readonly string PerspectiveDefaultLayoutID = "{62621094-4B19-4249-8DF1-D28B0977F9E0}";
    }
}
