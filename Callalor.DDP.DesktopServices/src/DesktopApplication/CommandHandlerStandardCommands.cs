/*
 * Holds two constant command identifiers, for activate and deactivate; as const values they are
 * copied into each referencing assembly at build time.
 */
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.DesktopServices.DesktopApplication
{
    // Global standard commands
    public class CommandHandlerStandardCommands
    {
        public const string Activate = "{65C6337E-F22B-476a-869D-C2D1E704B582}";
        public const string Deactivate = "{31F22977-DE0E-42c7-B661-019A938A3B3A}";
    }
}
