/*
 * Copies a stream, from its current position to its end, into one byte array for Assembly.Load.
 */
using System.IO;

namespace App2
{
    static class ResourceBytes
    {
        internal static byte[] ReadAllBytes(Stream stream)
        {
            using (MemoryStream buffer = new MemoryStream())
            {
                stream.CopyTo(buffer);
                return buffer.ToArray();
            }
        }
    }
}
