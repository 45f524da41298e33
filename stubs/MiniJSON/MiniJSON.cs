// Stand-in for the MiniJSON library: decodes to Hashtable / ArrayList / string / double / bool /
// null and encodes those back, handing on to the HTTP library's serializer shim.
using System.Collections;

public static class MiniJSON
{
    public static object jsonDecode(string json) { return HTTP.JsonSerializer.Decode(json); }
    public static string jsonEncode(object json) { return HTTP.JsonSerializer.Encode(json); }
}

public static class MiniJsonExtensions
{
    public static string toJson(this Hashtable obj) { return MiniJSON.jsonEncode(obj); }
}
