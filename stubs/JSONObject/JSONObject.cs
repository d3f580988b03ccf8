// Stand-in for the "JSONObject" Unity JSON library: a JSON tree parsed and printed through Newtonsoft.Json.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
    public enum Type
    {
        NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL
    }

    private Type type;
    private List<JSONObject> list;
    private List<string> keys;
    public string str;
    public float n;
    public long i;
    public bool b;
    private bool useInt;

    public JSONObject()
    {
    }

    public JSONObject(Type t)
    {
        type = t;
        if (t == Type.ARRAY || t == Type.OBJECT)
        {
            list = new List<JSONObject>();
        }
        if (t == Type.OBJECT)
        {
            keys = new List<string>();
        }
    }

    /// <summary>
    /// maxDepth, storeExcessLevels and strict are ignored in this stub; the JSONObject library uses
    /// maxDepth to stop parsing below that depth and strict to apply stricter format checks.
    /// </summary>
    public JSONObject(string json, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
    {
        try
        {
            using JsonTextReader reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
            Load(JToken.ReadFrom(reader));
        }
        catch (JsonReaderException)
        {
            type = Type.NULL;
        }
    }

    public int Count => list?.Count ?? -1;

    public JSONObject this[string key]
    {
        get
        {
            int k = keys?.IndexOf(key) ?? -1;
            return k < 0 ? null : list[k];
        }
    }

    public JSONObject this[int index] => list != null && index >= 0 && index < list.Count ? list[index] : null;

    public bool HasField(string key) => keys != null && keys.Contains(key);

    /// <summary>
    /// A null obj is added to the list here, and only a NULL object becomes an array; the library
    /// skips a null obj and turns any non-array object into an array.
    /// </summary>
    public void Add(JSONObject obj)
    {
        if (type == Type.NULL)
        {
            type = Type.ARRAY;
            list = new List<JSONObject>();
        }
        list.Add(obj);
    }

    public override string ToString() => ToToken().ToString(Formatting.None);

    private void Load(JToken t)
    {
        switch (t.Type)
        {
            case JTokenType.Object:
                type = Type.OBJECT;
                list = new List<JSONObject>();
                keys = new List<string>();
                foreach (JProperty p in ((JObject)t).Properties())
                {
                    keys.Add(p.Name);
                    list.Add(FromToken(p.Value));
                }
                break;
            case JTokenType.Array:
                type = Type.ARRAY;
                list = new List<JSONObject>();
                foreach (JToken e in t)
                {
                    list.Add(FromToken(e));
                }
                break;
            case JTokenType.String:
                type = Type.STRING;
                str = (string)t;
                break;
            case JTokenType.Integer:
                type = Type.NUMBER;
                useInt = true;
                i = (long)t;
                n = i;
                break;
            case JTokenType.Float:
                type = Type.NUMBER;
                n = (float)t;
                i = (long)n;
                break;
            case JTokenType.Boolean:
                type = Type.BOOL;
                b = (bool)t;
                break;
        }
    }

    private static JSONObject FromToken(JToken t)
    {
        JSONObject o = new JSONObject();
        o.Load(t);
        return o;
    }

    private JToken ToToken()
    {
        switch (type)
        {
            case Type.OBJECT:
                JObject o = new JObject();
                for (int k = 0; k < list.Count; k++)
                {
                    o[keys[k]] = list[k]?.ToToken();
                }
                return o;
            case Type.ARRAY:
                JArray a = new JArray();
                foreach (JSONObject e in list)
                {
                    a.Add(e?.ToToken());
                }
                return a;
            case Type.STRING:
                return new JValue(str);
            case Type.NUMBER:
                return useInt ? new JValue(i) : new JValue(n);
            case Type.BOOL:
                return new JValue(b);
            default:
                return JValue.CreateNull();
        }
    }
}
