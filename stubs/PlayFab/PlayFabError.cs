// Stand-in for PlayFab.PlayFabError (PlayFab Unity SDK): the error handed to a call's error callback.
using System.Collections.Generic;
using System.Text;

namespace PlayFab
{
    public class PlayFabError
    {
        public string ApiEndpoint;
        public int HttpCode;
        public string HttpStatus;
        public PlayFabErrorCode Error;
        public string ErrorMessage;
        public Dictionary<string, List<string>> ErrorDetails;
        public object CustomData;

        public override string ToString()
        {
            return GenerateErrorReport();
        }

        public string GenerateErrorReport()
        {
            StringBuilder report = new StringBuilder();
            if (!string.IsNullOrEmpty(ApiEndpoint))
            {
                report.Append(ApiEndpoint).Append(": ");
            }
            report.Append(ErrorMessage);
            if (ErrorDetails != null)
            {
                foreach (KeyValuePair<string, List<string>> detail in ErrorDetails)
                {
                    foreach (string message in detail.Value)
                    {
                        report.Append('\n').Append(detail.Key).Append(": ").Append(message);
                    }
                }
            }
            return report.ToString();
        }
    }
}
