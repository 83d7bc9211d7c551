// Stand-in for FullSerializer's fsData: a parsed JSON tree (held as a Newtonsoft JToken).
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
    public sealed class fsData
    {
        internal readonly JToken Token;

        internal fsData(JToken token)
        {
            Token = token;
        }
    }
}
