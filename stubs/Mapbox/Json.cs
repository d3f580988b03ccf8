// Stand-in for the Mapbox SDK's bundled JSON library (Mapbox.Json): hands on to Newtonsoft.Json.
namespace Mapbox.Json
{
    public static class JsonConvert
    {
        public static string SerializeObject(object value) => Newtonsoft.Json.JsonConvert.SerializeObject(value);

        public static T DeserializeObject<T>(string value) => Newtonsoft.Json.JsonConvert.DeserializeObject<T>(value);
    }
}
