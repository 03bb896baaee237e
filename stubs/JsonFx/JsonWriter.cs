// Stand-in for JsonFx (JsonFx.Json.JsonWriter): serialisation is handed on to LitJson.
namespace JsonFx.Json
{
    public static class JsonWriter
    {
        // VKHandler turns the VK stand-in's answers back into JSON text with it.
        public static string Serialize(object value)
        {
            return LitJson.JsonMapper.ToJson(value);
        }
    }
}
