// Stand-in for GooglePlayGames.BasicApi.PlayGamesClientConfiguration and its Builder (Google Play Games plugin, v0.10 API).
namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        private readonly bool requestServerAuthCode;

        private PlayGamesClientConfiguration(Builder builder)
        {
            requestServerAuthCode = builder.requestServerAuthCode;
        }

        public bool IsRequestingAuthCode
        {
            get { return requestServerAuthCode; }
        }

        public class Builder
        {
            internal bool requestServerAuthCode;

            /// <summary>
            /// The scope is dropped in this stub, unlike the real builder, which collects scopes
            /// for sign-in.
            /// </summary>
            public Builder AddOauthScope(string scope)
            {
                return this;
            }

            public Builder RequestServerAuthCode(bool forceRefresh)
            {
                requestServerAuthCode = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration(this);
            }
        }
    }
}
