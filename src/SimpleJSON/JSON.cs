#if (NETFX_CORE && !UNITY_EDITOR)
using Windows.Storage;
#endif

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }
} // End of SimpleJSON namespace
