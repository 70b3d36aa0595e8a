/*
 * Two exception types that report failures while writing a capture file or its pool entries. Each
 * passes a fixed name to the base class, keeps the caller's description, and builds messageText as
 * a fixed first line followed by that description.
 */
using Callalor.DDP.FoundationObjects.Exceptions;
namespace Callalor.DDP.MenuBuilder.DDPCaptureApplication
{
    public class CreateApplicationFileException : DDPApplicationException
    {
        private readonly string _description = string.Empty;
        public CreateApplicationFileException(string description)
            : base("CreateApplicationFileException")
        {
            this._description = description;
            // Called once _description is assigned, because the override reads it.
            this.FormatException();
        }
        public CreateApplicationFileException(string description, System.Exception innerException)
            : base("CreateApplicationFileException", innerException)
        {
            this._description = description;
            this.FormatException();
        }
        protected override void FormatException()
        {
            base.FormatException();
            // Set after the base call so it replaces the base text; for example "Error while
            // saving application file.\nAn error occured capturing application information."
            this.messageText = "Error while saving application file.\n" + this._description;
        }
    }

    public class SavingDesktopObjectPoolException : DDPApplicationException
    {
        private readonly string _description = string.Empty;
        public SavingDesktopObjectPoolException(string description)
            : base("SavingDesktopObjectPoolException")
        {
            this._description = description;
            this.FormatException();
        }
        public SavingDesktopObjectPoolException(string description, System.Exception innerException)
            : base("SavingDesktopObjectPoolException", innerException)
        {
            this._description = description;
            this.FormatException();
        }
        protected override void FormatException()
        {
            base.FormatException();
            // Same layout as above, with a pool-specific first line.
            this.messageText = "Error while saving desktop object pools.\n" + this._description;
        }
    }
}
