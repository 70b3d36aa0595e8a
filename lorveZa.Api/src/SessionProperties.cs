/*
 * Holds a user name, password and URL as read-only values that are set once, because every setter
 * is private.
 */
namespace lorveZa.Api
{
    public class SessionProperties
    {
        public string User
        {
            get;
            private set;
        }

        public string Password
        {
            get;
            private set;
        }

        public string Url
        {
            get;
            private set;
        }

        /// <summary>
        /// The arguments are stored as given, without checks, so null or empty values are kept.
        /// </summary>
        public SessionProperties(string user, string password, string url)
        {
            this.Url = url;
            this.Password = password;
            this.User = user;
        }
    }
}
