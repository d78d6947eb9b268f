using Newtonsoft.Json.Linq;

namespace JsonToolImport.JsonUtilities
{
    public static class FieldRemover
    {
        /// <summary>
        /// Removes the named properties from the token when it is an object; a missing token does nothing.
        /// </summary>
        public static void RemoveFields(JToken token, params string[] names)
        {
            if (token is JObject jObject)
            {
                foreach (string name in names)
                {
                    jObject.Property(name)?.Remove();
                }
            }
        }
    }
}
