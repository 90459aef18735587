using System;
using System.Collections.Generic;
using System.Text;
using PNet;

// Builds the bytes a test expects or sends: a short, int, uint or PMessage in little-endian form,
// a byte as itself, a byte[] as it is, and a (string, width) pair as a zero-padded UTF-8 field.
public static class Wire
{
	public static byte[] Of(params object[] values)
	{
		List<byte> bytes = new List<byte>();
		foreach (object value in values)
		{
			switch (value)
			{
				case PMessage id: bytes.AddRange(BitConverter.GetBytes((short)id)); break;
				case byte b: bytes.Add(b); break;
				case short s: bytes.AddRange(BitConverter.GetBytes(s)); break;
				case int i: bytes.AddRange(BitConverter.GetBytes(i)); break;
				case uint u: bytes.AddRange(BitConverter.GetBytes(u)); break;
				case byte[] raw: bytes.AddRange(raw); break;
				case ValueTuple<string, int> text:
					byte[] field = new byte[text.Item2];
					Encoding.UTF8.GetBytes(text.Item1).CopyTo(field, 0);
					bytes.AddRange(field);
					break;
				default: throw new ArgumentException("no wire form for " + value);
			}
		}
		return bytes.ToArray();
	}

	public static T Parse<T>(params object[] values) where T : pNetMessage
	{
		return (T)Packet.GetMessage(new Packet(Of(values)));
	}
}
