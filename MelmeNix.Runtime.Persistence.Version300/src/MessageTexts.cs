/*
 * Supplies the composite format strings for this reader's error messages. Callers fill the
 * placeholders, for example with string.Format, and the D specifier prints integral arguments as
 * plain decimal digits.
 */
namespace MelmeNix.Runtime.Persistence.Version300
{
    /// <summary>
    /// Messages of the version 3.0 engineering data reader; {0} is the version it reads, {1} the
    /// version found.
    /// </summary>
    internal static class MessageTexts
    {
        public static string DataVersionTooNew ()
        {
            return "Unable to read data V{0:D}. As such data in V{1:D} is required.";
        }

        public static string ProjectDataVersionTooNew ()
        {
            return "Unable to read project data V{0:D}. As such data in V{1:D} is required.";
        }

        public static string CommChannelVersionTooNew ()
        {
            return "Unable to read channel node data V{0:D}. As such data in V{1:D} is required.";
        }

        /// <summary>
        /// Unlike the three messages above, the mismatch messages name the expected version before
        /// the found one.
        /// </summary>
        public static string DtmNodeVersionMismatch ()
        {
            return "Unable to read DTM node data: V{0:D} expected, V{1:D} found.";
        }

        public static string RootNodesVersionMismatch ()
        {
            return "Unable to read the root nodes: V{0:D} expected, V{1:D} found.";
        }

        /// <summary>
        /// Has no placeholders, so it can be used without formatting.
        /// </summary>
        public static string UnknownNodeType ()
        {
            return "Unknown topology node type.";
        }
    }
}
