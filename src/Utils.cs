/*
 * Stream helpers: reading a length-prefixed UTF-8 string, and copying a set number of bytes
 * through a caller's buffer.
 */
using System.IO;

public static class Utils
{
    public static string ReadCustomString(this BinaryReader reader)
    {
        // The prefix is a 4-byte byte count. The loop reads at most 81920 bytes at a time, so a
        // length of 100000 reads 81920 and then 18080.
        uint length = reader.ReadUInt32();
        using (MemoryStream data = new MemoryStream())
        {
            while (length > 0)
            {
                // If fewer bytes arrive than requested, the stream has ended, and the loop stops
                // and decodes what it has.
                int nextRead = (int)System.Math.Min(length, 81920u);
                byte[] chunk = reader.ReadBytes(nextRead);
                data.Write(chunk, 0, chunk.Length);
                if (chunk.Length < nextRead)
                    break;
                length -= (uint)chunk.Length;
            }
            // GetBuffer can be longer than the data, so only the first data.Length bytes are
            // decoded.
            return System.Text.Encoding.UTF8.GetString(data.GetBuffer(), 0, (int)data.Length);
        }
    }

    /// <summary>
    /// Moves numBytes from src to dst in pieces no larger than buffer, or what src holds if it ends
    /// first. Each write passes on only the bytes actually read.
    /// </summary>
    public static void CopyToStream(Stream src, Stream dst, byte[] buffer, int numBytes)
    {
        while(numBytes > 0)
        {
            int nextRead = System.Math.Min(buffer.Length, numBytes);
            int read = src.Read(buffer, 0, nextRead);
            if (read == 0)
                break;
            dst.Write(buffer, 0, read);
            numBytes -= read;
        }
    }
};
