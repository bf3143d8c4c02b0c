/*
 * Static helpers for platform tasks: showing a macOS dialog and reading the macOS language through
 * external tools, opening a URL with a fallback for each OS, and copying a directory tree with cp
 * or recursively in managed code. The dialog, language and cp helpers wait for their child process
 * to exit; OpenBrowser does not.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

namespace Pelteria.Util
{
    class SystemUtil
    {
        [SupportedOSPlatform("macos")]
        public static bool ShowMessageBox(string message, string title = "Alert")
        {
            // Both strings are escaped, so a double quote inside them cannot end the AppleScript
            // string literal.
            string command = $"display dialog \"{EscapeAppleScript(message)}\" with title \"{EscapeAppleScript(title)}\"";
            var process = new Process();
            process.StartInfo = new ProcessStartInfo()
            {
                FileName = "osascript",
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true
            };
            // ArgumentList passes the script to osascript as a single argument, with no shell
            // quoting.
            process.StartInfo.ArgumentList.Add("-e");
            process.StartInfo.ArgumentList.Add(command);
            using (process)
            {
                process.Start();
                // Blocks until osascript prints the dialog's result and exits.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                if (string.IsNullOrEmpty(output))
                {
                    return false;
                }
                // True only when the output names OK as the returned button, ignoring case; empty
                // output gives false.
                return output.Contains("returned:OK", StringComparison.InvariantCultureIgnoreCase);
            }
        }
        private static string EscapeAppleScript(string value)
        {
            // Backslashes are doubled before quotes are escaped, so the backslashes added for
            // quotes are not doubled again: a"b becomes a\"b, and null becomes an empty string.
            return (value ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"");
        }
        public static void OpenBrowser(string url)
        {
            try
            {
                // On .NET Core, Process.Start with a bare URL does not use the shell and usually
                // throws, which sends control to the fallbacks below.
                Process.Start(url);
            }
            catch
            {
                // hack because of this: https://github.com/dotnet/corefx/issues/10361
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    // Shell execute lets Windows open the URL with its default handler.
                    Process.Start(new ProcessStartInfo(url) { UseShellExecute = true, CreateNoWindow = true });
                }
                else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                {
                    Process.Start("xdg-open", url);
                }
                else if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                {
                    Process.Start("open", url);
                }
                else
                {
                    // On any other OS the original exception is rethrown.
                    throw;
                }
            }
        }
        [SupportedOSPlatform("macos")]
        public static string? GetMacSystemLanguage()
        {
            ProcessStartInfo p = new ProcessStartInfo();
            p.FileName = "/usr/bin/defaults";
            p.Arguments = "read -g AppleLanguages";
            p.RedirectStandardOutput = true;
            p.UseShellExecute = false;
            p.CreateNoWindow = true;
            using (Process? process = Process.Start(p))
            {
                if (process == null)
                {
                    return null;
                }
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // Takes the text between the first two double quotes, so output listing "en-US"
                // and then "fr" returns en-US; with no quote, IndexOf gives -1, start becomes 0
                // and null is returned.
                int start = output.IndexOf('"') + 1;
                int end = output.IndexOf('"', start);
                if (start > 0 && end > start)
                {
                    return output.Substring(start, end - start);
                }
                return null;
            }
        }
        public static bool CopyDirectoryUnixCopy(string sourceDir, string targetDir)
        {
            Console.WriteLine("SRC: " + sourceDir + "\n DST: " + targetDir);
            var startInfo = new ProcessStartInfo
            {
                FileName = "cp",
                UseShellExecute = false,
                // you probably want to redirect output for logging
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            // -R copies recursively, and ArgumentList keeps paths containing spaces intact.
            startInfo.ArgumentList.Add("-R");
            startInfo.ArgumentList.Add(sourceDir);
            startInfo.ArgumentList.Add(targetDir);
            using var process = Process.Start(startInfo);
            process.WaitForExit();
            // Only exit code 0 counts as success.
            return process.ExitCode == 0;
        }
        /// <summary>
        /// Throws DirectoryNotFoundException for a missing source, creates the destination (no
        /// error if it exists), overwrites files with the same name and recurses into each
        /// subdirectory.
        /// </summary>
        public static void CopyDirectory(string sourceDir, string destinationDir)
        {
            var dir = new DirectoryInfo(sourceDir);
            if (!dir.Exists)
                throw new DirectoryNotFoundException("Source directory not found: " + sourceDir);

            Directory.CreateDirectory(destinationDir);

            foreach (FileInfo file in dir.GetFiles())
            {
                string targetFilePath = Path.Combine(destinationDir, file.Name);
                file.CopyTo(targetFilePath, true);
            }

            foreach (DirectoryInfo subDir in dir.GetDirectories())
            {
                string newDest = Path.Combine(destinationDir, subDir.Name);
                CopyDirectory(subDir.FullName, newDest);
            }

        }
    }
}
