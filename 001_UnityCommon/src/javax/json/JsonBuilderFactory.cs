/*
 * Supplies fluent builders that assemble JsonObject and JsonArray values for serialization. Each
 * create call returns a fresh builder around a new empty Hashtable or ArrayList; every add writes
 * straight into it and returns the builder for chaining, and build hands back that same backing
 * object rather than a copy.
 */
using System.Collections;
using UnityEngine.Networking;
namespace javax.json {
    public class JsonBuilderFactory {
        /// <summary>
        /// Holds no state, so a single shared factory can serve every caller.
        /// </summary>
        public JsonBuilderFactory() {
        }

        public JsonArrayBuilder createArrayBuilder() {
            return new JsonArrayBuilderImplementation();
        }

        public JsonObjectBuilder createObjectBuilder() {
            return new JsonObjectBuilderImplementation();
        }

        private class JsonArrayBuilderImplementation : JsonArrayBuilder {
            /// <summary>
            /// build returns this instance every time, so adds made after build also change the
            /// value already returned.
            /// </summary>
            private JsonArray json;

            public JsonArrayBuilderImplementation() {
                this.json = new JsonArray(new ArrayList());
            }

            public JsonArrayBuilder add(string value) {
                this.json.add(value);
                return this;
            }

            public JsonArrayBuilder add(int value) {
                this.json.add(value);
                return this;
            }

            public JsonArrayBuilder add(long value) {
                this.json.add(value);
                return this;
            }

            public JsonArrayBuilder add(bool value) {
                this.json.add(value);
                return this;
            }

            /// <summary>
            /// The nested builder is built and its backing list stored, so later adds through that
            /// nested builder still show up inside this array.
            /// </summary>
            public JsonArrayBuilder add(JsonObjectBuilder value) {
                this.json.add(value.build());
                return this;
            }

            public JsonArrayBuilder add(JsonArrayBuilder value) {
                this.json.add(value.build());
                return this;
            }

            public JsonArrayBuilder add(JsonObject value) {
                this.json.add(value);
                return this;
            }

            public JsonArrayBuilder add(JsonArray value) {
                this.json.add(value);
                return this;
            }

            public JsonArray build() {
                return this.json;
            }
        }

        private class JsonObjectBuilderImplementation : JsonObjectBuilder {
            private JsonObject json;

            public JsonObjectBuilderImplementation() {
                this.json = new JsonObject(new Hashtable());
            }

            /// <summary>
            /// Keys go through JsonObject.put, which uses Hashtable.Add, so adding the same name
            /// twice throws ArgumentException; add("a",1).add("a",2) throws on the second call.
            /// </summary>
            public JsonObjectBuilder add(string name, string value) {
                this.json.put(name, value);
                return this;
            }

            public JsonObjectBuilder add(string name, int value) {
                this.json.put(name, value);
                return this;
            }

            public JsonObjectBuilder add(string name, long value) {
                this.json.put(name, value);
                return this;
            }

            public JsonObjectBuilder add(string name, bool value) {
                this.json.put(name, value);
                return this;
            }

            public JsonObjectBuilder add(string name, JsonObjectBuilder value) {
                this.json.put(name, value.build());
                return this;
            }

            public JsonObjectBuilder add(string name, JsonArrayBuilder value) {
                this.json.put(name, value.build());
                return this;
            }

            public JsonObjectBuilder add(string name, JsonObject value) {
                this.json.put(name, value);
                return this;
            }

            public JsonObjectBuilder add(string name, JsonArray value) {
            this.json.put(name, value);
            return this;
        }

        public JsonObject build() {
                return this.json; 
            }
        }
    }
}
