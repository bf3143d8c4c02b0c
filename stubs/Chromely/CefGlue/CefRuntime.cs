// Stand-in for Chromely 5 / Xilium.CefGlue: renders nothing. Written from the project's own calls only.
// No CEF is loaded: no sub-process is ever started, the message loop only waits for QuitMessageLoop().
using System.Linq;
using System.Threading;

namespace Xilium.CefGlue
{
    public static class CefRuntime
    {
        private static readonly ManualResetEventSlim quit = new ManualResetEventSlim(false);

        // -1: not a CEF sub-process (the caller goes on); 0: a sub-process (args hold "--type="),
        // which has nothing to do here and may exit with that code.
        public static int ExecuteProcess(string[] args)
        {
            bool isSubprocess = args != null && args.Any(a => a != null && a.Contains("--type="));
            return isSubprocess ? 0 : -1;
        }

        public static void Initialize()
        {
        }

        // Blocks until QuitMessageLoop() or Shutdown() (returns at once if one came before).
        public static void RunMessageLoop()
        {
            quit.Wait();
            quit.Reset();
        }

        public static void QuitMessageLoop()
        {
            quit.Set();
        }

        public static void Shutdown()
        {
            quit.Set();
        }
    }
}
