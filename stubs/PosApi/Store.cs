// Stands in for the business server's database: one list of JSON documents per controller, loaded from seed.json
// (or from the data folder's file when one is set) and written back to the data folder after every change.
// Documents keep the shape the client sends (PascalCase, numeric enums); searches filter and page them.
using System.Text.Json;
using System.Text.Json.Nodes;
using DBModel;
using DBModel.Models;

namespace PosApi;

public class Store
{
    public static readonly JsonSerializerOptions Json = new() { PropertyNameCaseInsensitive = true, PropertyNamingPolicy = null };
    public static readonly JsonNodeOptions NodeOptions = new() { PropertyNameCaseInsensitive = true };
    private readonly Dictionary<string, List<JsonObject>> sets = new();
    private readonly string? file;
    private readonly object gate = new();

    public Store(IConfiguration config)
    {
        var folder = config["DataFolder"];
        if (!string.IsNullOrWhiteSpace(folder))
        {
            Directory.CreateDirectory(folder);
            file = Path.Combine(folder, "posapi-data.json");
        }
        var source = file != null && File.Exists(file) ? file : Path.Combine(AppContext.BaseDirectory, "seed.json");
        foreach (var (name, docs) in JsonNode.Parse(File.ReadAllText(source), NodeOptions)!.AsObject())
            sets[Key(name)] = docs!.AsArray().Select(d => Clone(d!.AsObject())).ToList();
    }

    /// <summary>Card payments are declined unless a test's own call sets this.</summary>
    public bool ApproveCardPayments { get; set; }

    public static string Key(string name) => name.ToLowerInvariant().TrimEnd('s');
    public static JsonObject Clone(JsonObject d) => (JsonObject)d.DeepClone();
    public static string? Text(JsonNode? n) => n is JsonValue v ? (v.TryGetValue<string>(out var s) ? s : v.ToJsonString().Trim('"')) : null;
    public static DateTime? Date(JsonNode? n) => DateTime.TryParse(Text(n), null, System.Globalization.DateTimeStyles.RoundtripKind, out var d) ? d : null;
    public static bool IsEmptyId(string? id) => string.IsNullOrWhiteSpace(id) || id == Guid.Empty.ToString();
    public static IEnumerable<JsonObject> Objects(JsonNode? list) => (list as JsonArray ?? []).OfType<JsonObject>();
    public static bool Same(JsonNode? n, object? v) => v != null && string.Equals(Text(n), v is Enum e ? Convert.ToInt64(e).ToString() : v is bool b ? (b ? "true" : "false") : v.ToString(), StringComparison.OrdinalIgnoreCase);

    private List<JsonObject> Live(string set) => sets.TryGetValue(Key(set), out var l) ? l : sets[Key(set)] = new();

    public List<JsonObject> All(string set) { lock (gate) return Live(set).Select(Clone).ToList(); }

    public JsonObject? Find(string set, Func<JsonObject, bool> match) { lock (gate) { var d = Live(set).LastOrDefault(match); return d == null ? null : Clone(d); } }

    public JsonObject? Get(string set, string? id) => IsEmptyId(id) ? null : Find(set, d => Same(d["Id"], id));

    public JsonObject Save(string set, JsonObject doc)
    {
        lock (gate)
        {
            var list = Live(set);
            var id = Text(doc["Id"]);
            var old = IsEmptyId(id) ? -1 : list.FindIndex(d => Same(d["Id"], id));
            if (IsEmptyId(id)) doc["Id"] = Guid.NewGuid().ToString();
            doc["CreatedDate"] = (old >= 0 ? list[old]["CreatedDate"]?.DeepClone() : null) ?? DateTime.UtcNow;
            doc["UpdatedDate"] = DateTime.UtcNow;
            if (old >= 0) list[old] = Clone(doc); else list.Add(Clone(doc));
            Persist();
            return doc;
        }
    }

    /// <summary>Changes a stored document in place; null when it is not there.</summary>
    public JsonObject? Update(string set, string? id, Action<JsonObject> change)
    {
        lock (gate)
        {
            var d = IsEmptyId(id) ? null : Live(set).FirstOrDefault(x => Same(x["Id"], id));
            if (d == null) return null;
            change(d);
            d["UpdatedDate"] = DateTime.UtcNow;
            Persist();
            return Clone(d);
        }
    }

    public JsonObject? Delete(string set, string? id)
    {
        lock (gate)
        {
            var list = Live(set);
            var i = IsEmptyId(id) ? -1 : list.FindIndex(d => Same(d["Id"], id));
            if (i < 0) return null;
            var d = list[i];
            list.RemoveAt(i);
            Persist();
            return d;
        }
    }

    /// <summary>Every document the search model selects (orders newest first; for the KDS only the orders it shows).</summary>
    public List<JsonObject> Where(string set, GenericModel<JsonObject> m, Func<JsonObject, bool>? extra = null)
    {
        lock (gate)
        {
            var q = Live(set).Where(d => Matches(d, m) && (extra?.Invoke(d) ?? true));
            if (Key(set) == "order")
                q = q.Where(d => !m.KdsOnly || d.Deserialize<OrderDTO>(Json)?.KdsTotalItems > 0).OrderByDescending(d => Date(d["CreatedDate"]));
            return q.Select(Clone).ToList();
        }
    }

    public GenericModel<JsonObject> Search(string set, GenericModel<JsonObject> m, Func<JsonObject, bool>? extra = null)
    {
        var all = Where(set, m, extra);
        m.Total = all.Count;
        m.Ldata = all.Skip(Math.Max(0, m.PagIdx) * m.PagAmt).Take(m.PagAmt).ToList();
        return m;
    }

    private bool Matches(JsonObject d, GenericModel<JsonObject> m)
    {
        if (!string.IsNullOrWhiteSpace(m.Filter) && !Texts(d, 2).Any(t => t.Contains(m.Filter.Trim(), StringComparison.OrdinalIgnoreCase))) return false;
        if (m.ParentId is Guid parent && !Refers(d, parent.ToString(), 2, true)) return false;
        (string, object?)[] fields = [("LocationId", m.LocationId), ("CustomerId", m.CustomerId), ("UserId", m.UserId), ("BtnSectionType", m.BtnSectionType), ("ModuleType", m.ModuleType)];
        foreach (var (name, value) in fields)
            if (value != null && Field(d, name, 1) is (true, var f) && !Same(f, value)) return false;
        if (m.OrderStatus?.Count > 0 && !m.OrderStatus.Any(s => Same(d["Status"], s))) return false;
        if (m.OrderTypes?.Count > 0 && !m.OrderTypes.Any(t => Same(d["OrderType"], t))) return false;
        var created = Date(d["CreatedDate"]);
        if (m.FromDate is DateTime from && created < from) return false;
        if (m.ToDate is DateTime to && created >= (to.TimeOfDay == TimeSpan.Zero ? to.AddDays(1) : to)) return false;
        return true;
    }

    /// <summary>The document's own field, or one reached through its XxxId reference to a stored Xxx document.</summary>
    private (bool, JsonNode?) Field(JsonObject d, string name, int depth)
    {
        if (d.TryGetPropertyValue(name, out var v)) return (true, v);
        if (depth > 0)
            foreach (var (k, r) in d)
                if (k.Length > 2 && k.EndsWith("Id") && Text(r) is { } id && sets.TryGetValue(Key(k[..^2]), out var list)
                    && list.FirstOrDefault(x => Same(x["Id"], id)) is { } target && Field(target, name, depth - 1) is (true, var f))
                    return (true, f);
        return (false, null);
    }

    private static bool Refers(JsonNode? n, string id, int depth, bool top = false) => n switch
    {
        JsonObject o => depth >= 0 && o.Any(p => !(top && p.Key == "Id") && Refers(p.Value, id, depth - 1)),
        JsonArray a => depth >= 0 && a.Any(x => Refers(x, id, depth - 1)),
        _ => Same(n, id)
    };

    private static IEnumerable<string> Texts(JsonObject o, int depth) => o.SelectMany(p => p.Value switch
    {
        JsonObject c when depth > 0 => Texts(c, depth - 1),
        JsonValue v when v.GetValueKind() == JsonValueKind.String => [v.ToString()],
        _ => Enumerable.Empty<string>()
    });

    private void Persist()
    {
        if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(sets));
    }
}
