using System.Collections.Generic;
using Facebook.MiniJSON;

/// <summary>
/// A parsed server reply. success is true only when the "code" field is exactly the string "200".
/// </summary>
public class NetworkResult
{
    public bool _success;
    // game success or fail를 판단
    // code, data, value 등은 각 게임별로 정의해서 사용

    public string response = string.Empty;

    public string _code = string.Empty;
    // 게임 성공, 실패, 점검중, 이벤트중 이런식으로 코드를 정해서 사용

    Dictionary<string, object> _data;
    // 서버와 통신한 결과가 data라는 key에 들어있으면 파싱해 놓음

    public string _value = string.Empty;
    // code, data가 아닌 결과 값

    public NetworkResult() { }

    public NetworkResult(string response)		// json string
    {
        this.response = response;

        Dictionary<string, object> resultDict = Json.Deserialize(response) as Dictionary<string, object>;

        // If the JSON is not an object or has no "code", the result is failure with code, value
        // and data left empty.
        if (null != resultDict && resultDict.ContainsKey("code") == true)
        {
            // A numeric code becomes null through the "as string" cast, and Equals on null then
            // throws.
            _code = resultDict["code"] as string;

            if (_code.Equals("200") == true)
            {
                _success = true;
            }
            else
            {
                _success = false;
            }
        }
        else
        {
            _success = false;
            return;
        }

        if (resultDict.ContainsKey("value") == true)
        {
            _value = resultDict["value"] as string;
        }

        if (resultDict.ContainsKey("data") == true)
        {
            // If "data" is not a JSON object, data becomes null.
            _data = resultDict["data"] as Dictionary<string, object>;
        }
    }

    /// <summary>
    /// Builds a result locally without a server reply. response and value stay empty.
    /// </summary>
    public NetworkResult(string code, bool success, Dictionary<string, object> data = null)
    {
        if (null != data)
        {
            _data = data;
        }

        _code = code;
        _success = success;
    }

    public bool success
    {
        get { return _success; }
    }

    public string code
    {
        get
        {
            return _code;
        }
    }

    public string value
    {
        get
        {
            return _value;
        }
    }

    public Dictionary<string, object> data
    {
        get
        {
            return _data;
        }
    }

}
