/*
 * Holds JSON text and decodes it only when readObject or readArray is called, casting the decoded
 * root to the expected container type, so a mismatched root throws InvalidCastException.
 */
using System.Collections;
using UnityEngine.Networking;
namespace javax.json {
    public class JsonReader {
        protected string json;

        private JsonReader(string json) {
            this.json = json;
        }

        public static JsonReader createReader(string json) {
            return new JsonReader(json);
        }

        public JsonObject readObject() {
            return new JsonObject((Hashtable)HTTP.JsonSerializer.Decode(this.json));
        }

        public JsonArray readArray() {
            return new JsonArray((ArrayList)HTTP.JsonSerializer.Decode(this.json));
        }
    }
}
