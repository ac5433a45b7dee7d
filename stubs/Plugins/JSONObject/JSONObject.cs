// Stands in for the JSONObject plug-in: the members the game's map tiles call, parsing real JSON with
// System.Text.Json underneath.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
    public enum Type
    {
        NULL,
        STRING,
        NUMBER,
        OBJECT,
        ARRAY,
        BOOL
    }

    public Type type = Type.NULL;
    // The values of an array or object, in order (null for other types); keys holds an object's names beside them.
    public List<JSONObject> list;
    public List<string> keys;
    public string str;
    public double n;

    /// <summary>
    /// Parses str; text that is not JSON gives a NULL object. The other arguments (depth limit, strictness) are
    /// not needed here.
    /// </summary>
    public JSONObject(string str, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
    {
        try
        {
            using (JsonDocument document = JsonDocument.Parse(str))
            {
                Fill(document.RootElement);
            }
        }
        catch (JsonException)
        {
            type = Type.NULL;
        }
    }

    private JSONObject(JsonElement element)
    {
        Fill(element);
    }

    private void Fill(JsonElement element)
    {
        switch (element.ValueKind)
        {
            case JsonValueKind.Object:
                type = Type.OBJECT;
                list = new List<JSONObject>();
                keys = new List<string>();
                foreach (JsonProperty property in element.EnumerateObject())
                {
                    keys.Add(property.Name);
                    list.Add(new JSONObject(property.Value));
                }
                break;
            case JsonValueKind.Array:
                type = Type.ARRAY;
                list = new List<JSONObject>();
                foreach (JsonElement item in element.EnumerateArray())
                {
                    list.Add(new JSONObject(item));
                }
                break;
            case JsonValueKind.String:
                type = Type.STRING;
                str = element.GetString();
                break;
            case JsonValueKind.Number:
                type = Type.NUMBER;
                n = element.GetDouble();
                break;
            case JsonValueKind.True:
            case JsonValueKind.False:
                type = Type.BOOL;
                break;
            default:
                type = Type.NULL;
                break;
        }
    }

    public bool IsNull
    {
        get { return type == Type.NULL; }
    }

    public bool IsArray
    {
        get { return type == Type.ARRAY; }
    }

    /// <summary>
    /// The number of values of an array or object; -1 for other types.
    /// </summary>
    public int Count
    {
        get { return list == null ? -1 : list.Count; }
    }

    public float f
    {
        get { return (float)n; }
    }

    public int ToInt()
    {
        return (int)n;
    }

    /// <summary>
    /// The value at index, or null when there is none.
    /// </summary>
    public JSONObject this[int index]
    {
        get { return list != null && index >= 0 && index < list.Count ? list[index] : null; }
    }

    /// <summary>
    /// An object's value for the key, or null when there is none.
    /// </summary>
    public JSONObject this[string index]
    {
        get
        {
            if (type != Type.OBJECT)
            {
                return null;
            }
            int at = keys.IndexOf(index);
            return at < 0 ? null : list[at];
        }
    }
}
