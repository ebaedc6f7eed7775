// Stand-in for GooglePlayGames.BasicApi.PlayGamesClientConfiguration and its Builder (Google Play Games plugin, v0.10 API).
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        private readonly bool requestServerAuthCode;
        private readonly bool forceRefresh;
        private readonly string[] scopes;

        private PlayGamesClientConfiguration(Builder builder)
        {
            requestServerAuthCode = builder.requestServerAuthCode;
            forceRefresh = builder.forceRefresh;
            scopes = builder.scopes.ToArray();
        }

        public bool IsRequestingAuthCode
        {
            get { return requestServerAuthCode; }
        }

        public bool IsForcingRefresh
        {
            get { return forceRefresh; }
        }

        public string[] Scopes
        {
            get { return scopes ?? new string[0]; }
        }

        public class Builder
        {
            internal bool requestServerAuthCode;
            internal bool forceRefresh;
            internal readonly List<string> scopes = new List<string>();

            public Builder AddOauthScope(string scope)
            {
                scopes.Add(scope);
                return this;
            }

            public Builder RequestServerAuthCode(bool forceRefresh)
            {
                requestServerAuthCode = true;
                this.forceRefresh = forceRefresh;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration(this);
            }
        }
    }
}
