using System.Diagnostics;
using System.Text;

namespace Pelteria.DocumentParser
{
    /// <summary>
    /// Old Word files (.doc) through a converter run as a process that writes the text to its output:
    /// Paths.Def.DocToTextExecutable where that file exists, else catdoc or antiword (Debian packages), the first on PATH (antiword refuses very short files).
    /// </summary>
    public static class DocExtractor
    {
        /// <summary>
        /// Throws FileNotFoundException when no converter is found, or ApplicationException with
        /// its stderr on a non-zero exit.
        /// </summary>
        public static string ExtrairTexto(string path, CancellationToken cancellationToken)
        {
            var startInfo = CreateStartInfo(path);
            startInfo.RedirectStandardOutput = true;
            startInfo.RedirectStandardError = true;
            startInfo.StandardOutputEncoding = Encoding.UTF8;
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;

            using var process = Process.Start(startInfo)!;
            // Cancellation kills the converter and its children. A process that already exited
            // makes Kill throw, which is ignored.
            using (cancellationToken.Register(() => { try { process.Kill(true); } catch (InvalidOperationException) { } }))
            {
                // Stderr is read concurrently; reading the pipes one after the other can block
                // once the unread one fills.
                var error = process.StandardError.ReadToEndAsync();
                string text = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // A killed process exits non-zero, so cancellation is checked first and reported
                // as cancellation.
                cancellationToken.ThrowIfCancellationRequested();
                if (process.ExitCode != 0)
                    throw new ApplicationException(Path.GetFileName(startInfo.FileName) + " failed on " + path + ": " + error.Result.Trim());
                return text.Trim();
            }
        }

        private static ProcessStartInfo CreateStartInfo(string path)
        {
            if (File.Exists(Paths.Def.DocToTextExecutable))
                return new ProcessStartInfo(Paths.Def.DocToTextExecutable) { ArgumentList = { path } };

            var catdoc = FindOnPath("catdoc");
            if (catdoc != null) // -w: no wrapping
                return new ProcessStartInfo(catdoc) { ArgumentList = { "-w", "-d", "utf-8", path } };

            var antiword = FindOnPath("antiword");
            if (antiword != null) // -w 0: a paragraph on one line
                return new ProcessStartInfo(antiword) { ArgumentList = { "-w", "0", "-m", "UTF-8.txt", path } };

            throw new FileNotFoundException("No converter for .doc files: install antiword or catdoc");
        }

        private static string FindOnPath(string name)
        {
            // Null when no PATH directory holds that exact name. Empty entries are skipped, and no
            // extension is added.
            return (Environment.GetEnvironmentVariable("PATH") ?? "").Split(Path.PathSeparator, StringSplitOptions.RemoveEmptyEntries)
                .Select(dir => Path.Combine(dir, name))
                .FirstOrDefault(File.Exists);
        }
    }
}
