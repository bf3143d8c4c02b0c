using Pelteria.Communication;

namespace Pelteria.HostServices
{
    public static class PelteriaHostSubProgramServer2
    {
        public const string HostArgument = "--pelteria-host";

        public static bool CheckIfStartsWithHostArgument(string[] args)
        {
            return args.Length > 0 && args[0] == HostArgument;
        }

        public static void StartListening(string[] args) => throw new NotImplementedException("issue 7");

        public class TaskRequest : IDisposable
        {
            public string Uid { get; set; } = string.Empty;
            public PelteriaHostRequestDto? RequestDto { get; set; }
            public CancellationTokenSource CancellationTokenSource { get; set; } = new CancellationTokenSource();
            public CancellationToken CancellationToken => CancellationTokenSource.Token;
            public bool InQueue { get; set; }
            public bool IsCanceled => CancellationTokenSource.IsCancellationRequested;
            public ResponseData? ResponseData { get; set; }
            public long CompletedUtcTicks { get; set; }
            public bool TerminateHostAfterResponse { get; set; }

            public void Cancel()
            {
                try
                {
                    CancellationTokenSource.Cancel();
                }
                catch (ObjectDisposedException)
                {
                }
            }

            public void Dispose()
            {
                CancellationTokenSource.Dispose();
            }
        }
    }

    internal static class PelteriaHostUtils
    {
        public static string EncodeObject(object value) => throw new NotImplementedException("issue 7");
        public static T? DecodeObject<T>(string text) => throw new NotImplementedException("issue 7");
    }

    internal static class PelteriaHostTimeoutPolicy
    {
        public static int GetHardTimeoutMilliseconds(PelteriaHostRequestDto request) => throw new NotImplementedException("issue 7");
    }

    internal class PelteriaHostUrlCatcher
    {
        public PelteriaHostUrlCatcher(PelteriaHostHttpRequester httpRequester, Diagnostics.Logger logger, CrashMarker crashMarker) => throw new NotImplementedException("issue 7");
        public ResponseData GetStringFromUrl(PelteriaHostRequestDto request, CancellationToken cancellationToken, bool useCef) => throw new NotImplementedException("issue 7");
    }

    internal static class StreamHelper
    {
        public static void WritePipeMessage(Stream stream, string value, int timeout) => throw new NotImplementedException("issue 7");
        public static string ReadPipeMessage(Stream stream, int timeout) => throw new NotImplementedException("issue 7");
    }
}
