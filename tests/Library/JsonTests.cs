// JOBS 26: the javax.json reader and builders.
using javax.json;
using Xunit;

namespace Tests.Library
{
    /// <summary>
    /// Tests the javax.json builders and reader: an object built with nested values is written with
    /// toString and parsed back, and arrays are read in order and sorted by the given argument.
    /// </summary>
    public class JsonTests
    {
        [Fact]
        public void BuiltObjectReadsBack()
        {
            var factory = new JsonBuilderFactory();
            var built = factory.createObjectBuilder()
                .add("name", "rock")
                .add("count", 3)
                .add("big", 5000000000L)
                .add("tags", factory.createArrayBuilder().add("a").add(true))
                .add("inner", factory.createObjectBuilder().add("ok", false))
                .build();

            var read = JsonReader.createReader(built.toString()).readObject();

            Assert.Equal("rock", read.getString("name"));
            Assert.Equal(3, read.getInt("count"));
            Assert.Equal(5000000000L, read.getJsonNumber("big").longValue());
            Assert.Equal(2, read.getJsonArray("tags").size());
            Assert.False(read.getJsonObject("inner").getBoolean("ok"));
            // containsKey reports false for a key that was never added.
            Assert.False(read.containsKey("missing"));
        }

        [Fact]
        public void ArrayReadsInOrder()
        {
            var array = JsonReader.createReader("[{\"a\":1},{\"a\":2}]").readArray();
            Assert.Equal(2, array.size());
            Assert.Equal(2, array.getJsonObject(1).getInt("a"));

            var rows = JsonReader.createReader("[[\"b\",2],[\"a\",1]]").readArray();
            rows.sort(1);
            // After the sort, the row starting with a comes first.
            Assert.Equal("a", rows.getJsonArray(0).getString(0));
        }
    }
}
