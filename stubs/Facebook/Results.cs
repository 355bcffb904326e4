// Stand-in for the Facebook SDK's result interfaces, delegates and HttpMethod (Facebook.Unity).
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET = 0,
        POST = 1,
    }

    public interface IResult
    {
        string Error { get; }

        bool Cancelled { get; }

        string RawResult { get; }

        IDictionary<string, object> ResultDictionary { get; }
    }

    /// <summary>
    /// The SDK's ILoginResult carries the AccessToken of the login, but this stub declares no
    /// member, so a login result here has no token.
    /// </summary>
    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
        IEnumerable<string> To { get; }
    }

    public interface IPayResult : IResult
    {
    }

    /// <summary>One result type for every call; RawResult is JSON and ResultDictionary its parse.</summary>
    internal class FBResult : ILoginResult, IGraphResult, IAppRequestResult, IPayResult
    {
        public string Error { get; private set; }

        public bool Cancelled { get; private set; }

        public string RawResult { get; private set; }

        public IDictionary<string, object> ResultDictionary { get; private set; }

        public IEnumerable<string> To { get; private set; }

        public static FBResult Success(object data, IEnumerable<string> to = null)
        {
            FBResult r = new FBResult();
            r.RawResult = MiniJSON.Json.Serialize(data);
            r.ResultDictionary = MiniJSON.Json.Deserialize(r.RawResult) as IDictionary<string, object>;
            r.To = to ?? new List<string>();
            return r;
        }

        public static FBResult Cancel()
        {
            FBResult r = Success(new Dictionary<string, object> { { "cancelled", true } });
            r.Cancelled = true;
            return r;
        }

        public static FBResult Fail(string error)
        {
            FBResult r = Success(new Dictionary<string, object> { { "error", error } });
            r.Error = error;
            return r;
        }
    }
}
