// Stand-in for the JSONObject asset (not served by any registry): only what the lobby screen
// calls, handed on to Newtonsoft.Json.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
    private JToken token;

    /// <summary>An empty string is no error: it holds nothing.</summary>
    public JSONObject(string json)
    {
        token = string.IsNullOrEmpty(json) ? null : JToken.Parse(json);
    }

    private JSONObject(JToken token)
    {
        this.token = token;
    }

    /// <summary>Null past the end of the array.</summary>
    public JSONObject this[int index]
    {
        get { return token is JArray array && index < array.Count ? new JSONObject(array[index]) : null; }
    }

    public JSONObject this[string key]
    {
        get { return token is JObject obj && obj[key] != null ? new JSONObject(obj[key]) : null; }
    }

    public override string ToString()
    {
        return token == null ? "null" : token.ToString(Formatting.None);
    }
}
