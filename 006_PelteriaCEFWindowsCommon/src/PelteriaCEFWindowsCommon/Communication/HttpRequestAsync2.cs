using Pelteria.Diagnostics;

namespace Pelteria.Communication
{
    public class HttpRequestAsync2 : IDisposable
    {
        public HttpRequestAsync2(Logger logger) => throw new NotImplementedException("issue 7");

        public ResponseData DoRequest(RequestData request, CancellationToken cancellationToken, ProxyData? proxy) => throw new NotImplementedException("issue 7");

        public void Dispose()
        {
        }
    }

    public enum FetchModes
    {
        Default,
        ForceUseCef
    }

    public class HttpRequester
    {
        public HttpRequester(FetchModes fetchMode, CancellationToken cancellationToken, ProxyData? proxy, Logger logger, CrashMarker crashMarker) => throw new NotImplementedException("issue 7");

        public ResponseData DoRequest(RequestData request) => throw new NotImplementedException("issue 7");
    }
}
