// Stand-in for the MiniJSON helper shipped with ShareSDK: turns dictionaries, lists and plain values into JSON text.
using System.Text.Encodings.Web;
using System.Text.Json;

public class MiniJSON
{
    static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    public static string jsonEncode(object json)
    {
        return JsonSerializer.Serialize(json, Options);
    }
}
