/*
 * Sends an email for an address, subject and body.
 */
namespace MelmeNix.Application.Infrastructure
{
    public interface ISendEmailProvider
    {
        void SendEmailSystemProcess(string emailAddress, string subject, string body);
    }
}
