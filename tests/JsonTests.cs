/*
 * Tests the JSON parser and writer. It parses nested objects, arrays, string escapes and null,
 * then reparses ToString output to check the round trip. It also checks numbers under a
 * comma-decimal culture, hex literals, and that malformed text raises IOException.
 */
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

        [Fact]
        public void NumbersKeepTheirDecimalMarkUnderACommaCulture()
        {
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            // German culture writes 1.5 as "1,5", so a parser or writer that followed the thread
            // culture would fail both asserts.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                JSONObject obj = JSONObject.Parse(new StringReader("{\"v\":1.5}"));
                Assert.Equal(1.5, obj["v"]);
                Assert.Contains("1.5", obj.ToString());
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }

        [Fact]
        public void HexNumbersReadAllTheirDigits()
        {
            // 0x1F is 1*16+15 = 31; the expected value is a long because a boxed int 31 would not
            // equal a boxed long.
            Assert.Equal(31L, JSONObject.Parse(new StringReader("{\"v\":0x1F}"))["v"]);
        }

        /// <summary>
        /// The three cases are a missing colon, an array closed by a brace, and an unterminated
        /// string.
        /// </summary>
        [Theory]
        [InlineData("{\"a\" 1}")]
        [InlineData("{\"a\":[1,2}")]
        [InlineData("{\"a\":\"open}")]
        public void MalformedInputIsRejected(string text)
        {
            Assert.Throws<IOException>(() => JSONObject.Parse(new StringReader(text)));
        }
    }
}
