using System.Text;

namespace Pelteria.HostServices
{
    /// <summary>
    /// The pipe's messages: one line of UTF-8 text each, ended by '\n' (a '\r' before it is dropped).
    /// A time-out (milliseconds, Timeout.Infinite for none) bounds the whole message; past it a TimeoutException is thrown,
    /// and a part of a line already read is lost: the stream is then out of step and should be closed.
    /// </summary>
    internal static class StreamHelper
    {
        public static void WritePipeMessage(Stream stream, string value, int timeout)
        {
            // The newline ends the message.
            byte[] bytes = Encoding.UTF8.GetBytes(value + "\n");
            // Timeout.Infinite means no deadline. Write and flush share this one deadline: 5000 ms
            // covers both together.
            using var timeoutSource = new CancellationTokenSource(timeout);
            try
            {
                stream.WriteAsync(bytes, 0, bytes.Length, timeoutSource.Token).GetAwaiter().GetResult();
                stream.FlushAsync(timeoutSource.Token).GetAwaiter().GetResult();
            }
            catch (OperationCanceledException)
            {
                throw new TimeoutException("WritePipeMessage Timeout");
            }
        }

        /// <summary>The next line, without its '\n'; null at the end of the stream (a part of a line there is dropped).</summary>
        public static string? ReadPipeMessage(Stream stream, int timeout)
        {
            using var timeoutSource = new CancellationTokenSource(timeout);
            // Bytes are collected and decoded together, so a multi-byte UTF-8 character read one
            // byte at a time still decodes whole.
            var line = new MemoryStream();
            var oneByte = new byte[1];
            try
            {
                // a byte at a time: nothing past the line is taken from the stream
                while (stream.ReadAsync(oneByte, 0, 1, timeoutSource.Token).GetAwaiter().GetResult() == 1)
                {
                    if (oneByte[0] == (byte)'\n')
                        return Encoding.UTF8.GetString(line.GetBuffer(), 0, (int)line.Length).TrimEnd('\r');
                    line.WriteByte(oneByte[0]);
                }
                // The stream ended: null, and any partial line is dropped.
                return null;
            }
            catch (OperationCanceledException)
            {
                throw new TimeoutException("ReadPipeMessage Timeout");
            }
        }
    }
}
