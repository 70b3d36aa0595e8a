/*
 * Parses a JSON token response into the access token and its expiry text, both fixed after
 * construction.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace lorveZa.Api
{
    internal class TokenContainer
    {
        public string TokenExpireTime
        {
            get;
            private set;
        }

        public string Token
        {
            get;
            private set;
        }

        public TokenContainer(string tokenResponse)
        {
            var result = JsonConvert.DeserializeObject<Dictionary<string, string>>(tokenResponse);

            // Both keys must be present, or the dictionary indexer throws KeyNotFoundException;
            // the expiry stays raw text, not a parsed date.
            this.Token = result["access_token"];
            this.TokenExpireTime = result[".expires"];
        }
    }
}
