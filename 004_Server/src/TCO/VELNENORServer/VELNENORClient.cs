using System.Web.Script.Serialization;

namespace CydaNia.VELNENORServer
{
    /// <summary>
    /// JSON form of the client data that the VELNENOR client keeps in the scratch space (e.g. the known Wi-Fi networks).
    /// </summary>
    public static class VELNENORClient
    {
        public static string ConvertToJson(object value)
        {
            return new JavaScriptSerializer().Serialize(value);
        }

        public static T ConvertFromJson<T>(string json)
        {
            return new JavaScriptSerializer().Deserialize<T>(json);
        }
    }
}
