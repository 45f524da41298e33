/*
 * Fluent builder contract in which each add takes a string, number, bool or nested JSON value and
 * returns a builder for chaining, and build yields a JsonArray.
 */
using System;

namespace javax.json
{
    public interface JsonArrayBuilder
    {
        JsonArrayBuilder add(String value);
        JsonArrayBuilder add(int value);
        JsonArrayBuilder add(long value);
        JsonArrayBuilder add(bool value);
        JsonArrayBuilder add(JsonObjectBuilder value);
        JsonArrayBuilder add(JsonArrayBuilder value);
        JsonArrayBuilder add(JsonObject value);
        JsonArrayBuilder add(JsonArray value);

        JsonArray build();
    }
}
