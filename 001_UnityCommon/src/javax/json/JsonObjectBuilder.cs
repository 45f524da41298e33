/*
 * Fluent builder contract for objects in which each add pairs a name with a string, number, bool,
 * nested builder or finished JSON value and returns a builder for chaining, and build yields the
 * JsonObject.
 */
using System;

namespace javax.json
{
    public interface JsonObjectBuilder
    {
        JsonObjectBuilder add(String name, String value);
        JsonObjectBuilder add(String name, int value);
        JsonObjectBuilder add(String name, long value);
        JsonObjectBuilder add(String name, bool value);
        JsonObjectBuilder add(String name, JsonObjectBuilder value);
        JsonObjectBuilder add(String name, JsonArrayBuilder value);
        JsonObjectBuilder add(String name, JsonObject value);
        JsonObjectBuilder add(String name, JsonArray value);

        JsonObject build();
    }
}
