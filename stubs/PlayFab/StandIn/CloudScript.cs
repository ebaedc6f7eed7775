// Stand-in for the title's PlayFab CloudScript handlers ("UpdateTrophy", "UpdatePlayerPenalty") that the game calls.
using PlayFab.ClientModels;

namespace PlayFab.StandIn
{
    internal static class CloudScript
    {
        internal const string TrophyStatistic = "PlayerSavedTrophy";
        internal const string HighestTrophyStatistic = "PlayerHighestTrophy";
        internal const string GameFinishedKey = "IsGameFinished";

        internal static ExecuteCloudScriptResult Execute(PlayerRecord player, ExecuteCloudScriptRequest request)
        {
            // The result never gets FunctionResult, logs or timing, which PlayFab's
            // ExecuteCloudScript result normally carries; script errors travel in result.Error
            // through the success callback, as on PlayFab.
            ExecuteCloudScriptResult result = new ExecuteCloudScriptResult();
            switch (request.FunctionName)
            {
                case "UpdateTrophy":
                    // { trophyAmount, highestTrophyAmount } -> the two trophy statistics.
                    result.Error = Require(request.FunctionParameter, out int? trophies, "trophyAmount",
                        out int? highest, "highestTrophyAmount");
                    if (result.Error == null)
                    {
                        PlayFabServer.SetStatistic(player, TrophyStatistic, trophies.Value);
                        PlayFabServer.SetStatistic(player, HighestTrophyStatistic, highest.Value);
                        PlayFabServer.Save();
                    }
                    break;
                case "UpdatePlayerPenalty":
                    // { gameFinishedStatus, trophyAmount } -> "IsGameFinished" user data and the trophy statistic.
                    result.Error = Require(request.FunctionParameter, out int? finished, "gameFinishedStatus",
                        out int? remaining, "trophyAmount");
                    if (result.Error == null)
                    {
                        PlayFabServer.SetUserData(player, GameFinishedKey, finished.Value.ToString(), null);
                        PlayFabServer.SetStatistic(player, TrophyStatistic, remaining.Value);
                        PlayFabServer.Save();
                    }
                    break;
                default:
                    result.Error = new ScriptExecutionError
                    {
                        Error = "CloudScriptNotFound",
                        Message = "No function named " + request.FunctionName + " was found to execute"
                    };
                    break;
            }
            return result;
        }

        private static ScriptExecutionError Require(object args, out int? first, string firstName, out int? second, string secondName)
        {
            first = PlayFabServer.ToInt(PlayFabServer.Argument(args, firstName));
            second = PlayFabServer.ToInt(PlayFabServer.Argument(args, secondName));
            if (first.HasValue && second.HasValue)
            {
                return null;
            }
            return new ScriptExecutionError
            {
                Error = "JavascriptException",
                Message = "Missing or non-numeric argument: " + (first.HasValue ? secondName : firstName)
            };
        }
    }
}
