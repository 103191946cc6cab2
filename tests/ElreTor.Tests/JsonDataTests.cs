/*
 * Checks JsonData path lookup over one fixed reply. Dotted names walk into objects, [n] indexes
 * into arrays, and a hyphenated key is read as one name. GetFullPathValue returns false and leaves
 * the ref argument unchanged when a segment is missing, out of range, applied to a scalar, or of
 * another type. A root that is not an object makes CreateDictionary throw InvalidCastException.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace ElreTor.Tests
{
    public class JsonDataTests
    {
        /// <summary>
        /// items has two entries, so index 1 is "second" and index 2 is past the end.
        /// </summary>
        const string reply = @"{ ""status"": ""ok"", ""rate"": 2.5,
            ""systems"": { ""b-loop-for-revit"": { ""authorities"": [ ""equipment-export"" ] } },
            ""items"": [ { ""id"": ""first"" }, { ""id"": ""second"" } ] }";

        static JsonData Read() => JsonReader.CreateDictionary(reply);

        [Fact]
        public void DottedAndIndexedPathsReachNestedValues()
        {
            var data = Read();
            string status = null, id = null;
            List<object> authorities = null;

            Assert.True(data.GetFullPathValue("status", ref status));
            Assert.True(data.GetFullPathValue("items[1].id", ref id));
            // An array leaf is read as List<object>.
            Assert.True(data.GetFullPathValue("systems.b-loop-for-revit.authorities", ref authorities));
            Assert.Equal(new object[] { "ok", "second" }, new object[] { status, id });
            Assert.Equal("equipment-export", authorities[0].ToString());
        }

        [Theory]
        [InlineData("missing")]
        [InlineData("items[2].id")]          // index past the end
        [InlineData("status.id")]            // a scalar is not an object
        [InlineData("rate")]                 // a number is not read as a string
        public void AMissingOrMismatchedPathFailsAndLeavesTheValue(string path)
        {
            string value = "unchanged";
            Assert.False(Read().GetFullPathValue(path, ref value));
            Assert.Equal("unchanged", value);
        }

        [Fact]
        public void ARootThatIsNotAnObjectIsRejected()
        {
            Assert.Throws<InvalidCastException>(() => JsonReader.CreateDictionary("[1, 2]"));
        }
    }
}
