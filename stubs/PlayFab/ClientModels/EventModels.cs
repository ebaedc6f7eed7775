// Stand-in for the PlayFab.ClientModels player event and CloudScript types (PlayFab Unity SDK).
using System;
using System.Collections.Generic;
using PlayFab.SharedModels;

namespace PlayFab.ClientModels
{
    public class WriteClientPlayerEventRequest : PlayFabRequestCommon
    {
        public string EventName;
        public Dictionary<string, object> Body;
        public DateTime? Timestamp;
        public Dictionary<string, string> CustomTags;
    }

    public class WriteEventResponse : PlayFabResultCommon
    {
        public string EventId;
    }

    public enum CloudScriptRevisionOption
    {
        Live,
        Latest,
        Specific
    }

    public class ExecuteCloudScriptRequest : PlayFabRequestCommon
    {
        public string FunctionName;
        public object FunctionParameter;
        public bool? GeneratePlayStreamEvent;
        public CloudScriptRevisionOption? RevisionSelection;
        public int? SpecificRevision;
        public Dictionary<string, string> CustomTags;
    }

    public class ExecuteCloudScriptResult : PlayFabResultCommon
    {
        public string FunctionName;
        public object FunctionResult;
        public bool? FunctionResultTooLarge;
        public ScriptExecutionError Error;
        public List<LogStatement> Logs;
        public bool? LogsTooLarge;
        public double ExecutionTimeSeconds;
        public int Revision;
        public int APIRequestsIssued;
        public int HttpRequestsIssued;
    }

    public class ScriptExecutionError
    {
        public string Error;
        public string Message;
        public string StackTrace;
    }

    public class LogStatement
    {
        public string Level;
        public string Message;
        public object Data;
    }
}
