/*
 * Frames one message at a time. BeginMessage records the type and clears the in-memory body, and
 * the Write calls append values through BinaryWriter. EndMessage sends a type byte, a 4-byte
 * little-endian body length, and then the body to the given stream. Calls must go in the order
 * Begin, Writes, End, since the body stream is shared by all messages.
 */
using System.IO;
using System.Text;

public class PacketWriter
{
    private BinaryWriter writer;
    private MemoryStream packet;
	/// <summary>
	/// 128 KiB scratch buffer reused by every EndMessage call to copy the body out.
	/// </summary>
	private byte[] buffer = new byte[128 * 1024];
    private RemoteMessage message;

    public PacketWriter()
    {
        packet = new MemoryStream();
        writer = new BinaryWriter(packet);
        // Invalid means no message is open, and EndMessage resets the type to it.
        message = RemoteMessage.Invalid;
    }

    public void BeginMessage(RemoteMessage message)
    {
        this.message = message;
        // Resetting both position and length keeps bytes from an earlier, longer body out of the
        // next message.
        packet.Position = 0;
        packet.SetLength(0);
    }

    public void EndMessage(Stream stream)
    {
        stream.WriteByte((byte)message);
        uint length = (uint)packet.Length;
        // Length bytes go lowest first, so a 300-byte body is sent as 2C 01 00 00.
        stream.WriteByte((byte)(length & 0xFF));
        stream.WriteByte((byte)((length >> 8) & 0xFF));
        stream.WriteByte((byte)((length >> 16) & 0xFF));
        stream.WriteByte((byte)((length >> 24) & 0xFF));
        packet.Position = 0;
        // Writing left the position at the end of the body, so it is rewound before the copy.
        Utils.CopyToStream(packet, stream, buffer, (int)packet.Length);
        message = RemoteMessage.Invalid;
    }

    public void Write(bool value)
    {
        writer.Write(value);
    }

    public void Write(int value)
    {
        writer.Write(value);
    }

    public void Write(uint value)
    {
        writer.Write(value);
    }

    public void Write(long value)
    {
        writer.Write(value);
    }

    public void Write(ulong value)
    {
        writer.Write(value);
    }

    public void Write(float value)
    {
        writer.Write(value);
    }

    public void Write(double value)
    {
        writer.Write(value);
    }

    public void Write(byte[] value)
    {
        // BinaryWriter writes the raw bytes with no length prefix, so the reader must already know
        // the size.
        writer.Write(value);
    }

    public void Write(string value)
    {
        // The prefix is the UTF-8 byte count as a 4-byte uint, followed by those bytes with no
        // terminator. A null value throws here.
        byte[] bytes = Encoding.UTF8.GetBytes(value);
        writer.Write((uint)bytes.Length);
        writer.Write(bytes);
    }
};
