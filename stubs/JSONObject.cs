// Stand-in for the JSONObject plug-in, handing the parsing on to System.Text.Json.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

public class JSONObject
{
    private readonly JsonElement element;

    public JSONObject(string json) : this(JsonDocument.Parse(json).RootElement)
    {
    }

    private JSONObject(JsonElement element)
    {
        this.element = element;
    }

    public bool HasField(string name)
    {
        return this[name] != null;
    }

    /// <summary>
    /// An array's items or an object's values; null for anything else.
    /// </summary>
    public List<JSONObject> list
    {
        get
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Array:
                    return element.EnumerateArray().Select(e => new JSONObject(e)).ToList();
                case JsonValueKind.Object:
                    return element.EnumerateObject().Select(p => new JSONObject(p.Value)).ToList();
                default:
                    return null;
            }
        }
    }

    public JSONObject this[string name]
    {
        get
        {
            return element.ValueKind == JsonValueKind.Object && element.TryGetProperty(name, out JsonElement value)
                ? new JSONObject(value) : null;
        }
    }

    public float n { get { return element.ValueKind == JsonValueKind.Number ? element.GetSingle() : 0f; } }

    public string str { get { return element.ValueKind == JsonValueKind.String ? element.GetString() : null; } }
}
