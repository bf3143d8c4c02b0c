using System.Runtime.InteropServices;
using System.Text;

namespace Pelteria.DocumentParser
{
    /// <summary>Any file type that has a Windows IFilter (query.dll LoadIFilter, then the GetChunk / GetText loop). Windows only.</summary>
    public class IFilterExtractor : BaseTextExtractor
    {
        /// <summary>
        /// Failure HRESULTs have the top bit set, so they need unchecked to fit an int.
        /// </summary>
        private const int FILTER_E_END_OF_CHUNKS = unchecked((int)0x80041700);
        private const int FILTER_E_NO_MORE_TEXT = unchecked((int)0x80041701);
        private const int FILTER_E_EMBEDDING_UNAVAILABLE = unchecked((int)0x80041707);
        private const int FILTER_E_LINK_UNAVAILABLE = unchecked((int)0x80041708);
        /// <summary>
        /// A success code. ThrowExceptionForHR ignores it, so that text is kept and the inner loop
        /// then stops.
        /// </summary>
        private const int FILTER_S_LAST_TEXT = 0x00041709;
        private const int CHUNK_TEXT = 1;
        // IFILTER_INIT: CANON_PARAGRAPHS | HARD_LINE_BREAKS | CANON_HYPHENS | CANON_SPACES | APPLY_INDEX_ATTRIBUTES | FILTER_OWNED_VALUE_OK
        private const int InitFlags = 1 | 2 | 4 | 8 | 16 | 512;

        public override string ExtractTextFromFile(string path, CancellationToken cancellationToken)
        {
            if (!OperatingSystem.IsWindows())
                throw new NotSupportedException("Ifilter is supported only on Windows");

            // LoadIFilter picks the filter registered for the file's type. A failure throws before
            // the try, so there is nothing to release.
            Marshal.ThrowExceptionForHR(LoadIFilter(path, IntPtr.Zero, out var filter));
            try
            {
                Marshal.ThrowExceptionForHR(filter.Init(InitFlags, 0, IntPtr.Zero, out _));
                var text = new StringBuilder();
                var buffer = new char[4096];
                while (true)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    int hr = filter.GetChunk(out var chunk);
                    if (hr == FILTER_E_END_OF_CHUNKS)
                        break;
                    // Embedded objects or links the filter cannot open are skipped, not fatal.
                    if (hr == FILTER_E_EMBEDDING_UNAVAILABLE || hr == FILTER_E_LINK_UNAVAILABLE)
                        continue;
                    Marshal.ThrowExceptionForHR(hr);
                    // Value (property) chunks have no text for GetText; only text chunks are read.
                    if ((chunk.flags & CHUNK_TEXT) == 0)
                        continue;

                    // CHUNK_BREAKTYPE: 0 none, 1 end of word, 2 end of sentence, 3 end of paragraph, 4 end of chapter
                    if (chunk.breakType == 1 || chunk.breakType == 2)
                        text.Append(' ');
                    else if (chunk.breakType > 2)
                        text.AppendLine();

                    while (true)
                    {
                        // size goes in as the buffer length in characters and comes back as the
                        // count written. Math.Min keeps the append inside the buffer.
                        int size = buffer.Length;
                        hr = filter.GetText(ref size, buffer);
                        if (hr == FILTER_E_NO_MORE_TEXT)
                            break;
                        Marshal.ThrowExceptionForHR(hr);
                        text.Append(buffer, 0, Math.Min(size, buffer.Length));
                        if (hr == FILTER_S_LAST_TEXT)
                            break;
                    }
                }
                return text.ToString();
            }
            finally
            {
                // Releases the filter even when reading throws or is cancelled.
                Marshal.ReleaseComObject(filter);
            }
        }

        [DllImport("query.dll", CharSet = CharSet.Unicode)]
        private static extern int LoadIFilter(string pwcsPath, IntPtr pUnkOuter, out IFilter ppIUnk);

        /// <summary>
        /// Layout must match the native STAT_CHUNK field for field, because GetChunk fills it
        /// directly.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct STAT_CHUNK
        {
            public int idChunk;
            public int breakType;
            public int flags;
            public int locale;
            public Guid guidPropSet;      // FULLPROPSPEC.guidPropSet
            public int ulKind;            // FULLPROPSPEC.psProperty
            public IntPtr propidOrLpwstr;
            public int idChunkSource;
            public int cwcStartSource;
            public int cwcLenSource;
        }

        /// <summary>
        /// Method order must match the native vtable: Init, GetChunk, GetText.
        /// </summary>
        [ComImport, Guid("89BCB740-6119-101A-BCB7-00DD010655AF"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IFilter
        {
            [PreserveSig]
            int Init(int grfFlags, int cAttributes, IntPtr aAttributes, out int pFlags);

            [PreserveSig]
            int GetChunk(out STAT_CHUNK pStat);

            /// <summary>
            /// Characters are marshalled as 16-bit units.
            /// </summary>
            [PreserveSig]
            int GetText(ref int pcwcBuffer, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U2)] char[] awcBuffer);

            // GetValue and BindRegion follow in the vtable, unused here
        }
    }
}
