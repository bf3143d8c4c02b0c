using System.Runtime.CompilerServices;

namespace Program.Tests
{
    internal static class TestHome
    {
        /// <summary>The program keeps its data under $HOME: the tests give it an empty temporary one.</summary>
        [ModuleInitializer]
        internal static void SetHome()
        {
            // A new GUID per run keeps concurrent test runs from sharing program data.
            var home = Path.Combine(Path.GetTempPath(), "pelteria-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            // This runs as a module initializer, before any test touches the program.
            Environment.SetEnvironmentVariable("HOME", home);
        }
    }
}
