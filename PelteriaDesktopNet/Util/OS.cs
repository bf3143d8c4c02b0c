/*
 * Detects the current operating system through RuntimeInformation and reports it as a flag,
 * checking Windows, then macOS, then Linux. Any other platform yields 0, meaning no flag.
 */
using static System.Runtime.InteropServices.RuntimeInformation;

namespace Pelteria.Util;
internal static class OS
{
    [Flags]
    internal enum OsFlags
    {
        Windows = 1 << 0,
        MacOs = 1 << 1,
        Linux = 1 << 2
    }

    public static OsFlags GetOS()
    {
        if (IsWindows())
        {
            return OsFlags.Windows;
        }
        else if (IsMacOS())
        {
            return OsFlags.MacOs;
        }
        else if (IsLinux())
            return OsFlags.Linux;

        return 0;
    }

    /// <summary>
    /// Tests the current flag against a mask. On Linux, IsOS(Windows | Linux) gives 4 &amp; 5 = 4,
    /// which is true. On an unrecognised platform the result is always false.
    /// </summary>
    public static bool IsOS(OsFlags os) => (GetOS() & os) != 0;

    public static bool IsWindows() => IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows);


    public static bool IsMacOS() => IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX);


    public static bool IsLinux() => IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Linux);


}
