// Stand-in for the JSONObject library: the members the purchase answers are read with, handing the
// parsing on to System.Text.Json.
using System.Text.Json;

public class JSONObject {
    readonly JsonElement element;

    public JSONObject(string json) : this(JsonDocument.Parse(json).RootElement) {
    }

    JSONObject(JsonElement element) {
        this.element = element;
    }

    public bool IsString { get { return element.ValueKind == JsonValueKind.String; } }
    public string str { get { return IsString ? element.GetString() : null; } }
    public float n { get { return element.ValueKind == JsonValueKind.Number ? element.GetSingle() : 0f; } }

    public bool HasField(string name) {
        return element.ValueKind == JsonValueKind.Object && element.TryGetProperty(name, out _);
    }

    public JSONObject this[string name] {
        get { return HasField(name) ? new JSONObject(element.GetProperty(name)) : null; }
    }
}
