using System.Globalization;
using System.IO;
using System.Threading;
using com.ibm.team.foundation.json;
using Xunit;

namespace Client.Tests
{
    public class JsonTests
    {
        [Fact]
        public void ParsesAndWritesBackNestedValues()
        {
            JSONObject obj = JSONObject.Parse(new StringReader("{\"name\":\"a\\\"b\\n\",\"list\":[1,{\"x\":true},null],\"inner\":{\"y\":\"z\"}}"));
            JSONArray list = (JSONArray) obj["list"];
            Assert.Equal("a\"b\n", obj["name"]);
            Assert.Equal(3, list.Count);
            Assert.Equal(true, ((JSONObject) list[1])["x"]);
            JSONObject again = JSONObject.Parse(new StringReader(obj.ToString()));
            Assert.Equal("z", ((JSONObject) again["inner"])["y"]);
            Assert.Equal("a\"b\n", again["name"]);
        }
    }
}
