// Stand-in for Chromely 5 / Xilium.CefGlue: renders nothing. Written from the project's own calls only.
// A URL scheme of the configuration: kept as data, no handler serves it.
namespace Chromely.Core.Network
{
    public enum UrlSchemeType
    {
        LocalResource
    }

    public class UrlScheme
    {
        public UrlScheme(string name, string scheme, string host, string baseUrl, UrlSchemeType type)
        {
            Name = name;
            Scheme = scheme;
            Host = host;
            BaseUrl = baseUrl;
            Type = type;
        }

        public string Name { get; }
        public string Scheme { get; }
        public string Host { get; }
        public string BaseUrl { get; }
        public UrlSchemeType Type { get; }
    }
}
