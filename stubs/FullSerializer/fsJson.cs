// Stand-in for FullSerializer's fsJsonPrinter and fsJsonParser: JSON text to and from fsData via Newtonsoft.Json.
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
    public static class fsJsonPrinter
    {
        public static string CompressedJson(fsData data)
        {
            return data.Token.ToString(Formatting.None);
        }
    }

    public static class fsJsonParser
    {
        // Throws on malformed JSON.
        public static fsData Parse(string input)
        {
            var reader = new JsonTextReader(new StringReader(input)) { DateParseHandling = DateParseHandling.None };
            return new fsData(JToken.ReadFrom(reader));
        }
    }
}
