// Stand-in for PlayFab.PlayFabError (PlayFab Unity SDK): the error handed to a call's error callback.
using System.Text;

namespace PlayFab
{
    public class PlayFabError
    {
        public string ApiEndpoint;
        public PlayFabErrorCode Error;
        public string ErrorMessage;

        public string GenerateErrorReport()
        {
            StringBuilder report = new StringBuilder();
            if (!string.IsNullOrEmpty(ApiEndpoint))
            {
                report.Append(ApiEndpoint).Append(": ");
            }
            report.Append(ErrorMessage);
            return report.ToString();
        }
    }
}
