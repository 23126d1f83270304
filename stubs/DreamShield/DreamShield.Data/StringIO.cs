// Stand-in for the DreamShield installer framework (stubs/DreamShield): written from its callers.
using System;
using System.IO;
using System.Text;

namespace DreamShield.Data
{
	public enum DataStringEncoding
	{
		UCS
	}

	/// <summary>
	/// Strings stored one after another: the encoding's byte, the byte count (Int32), the bytes.
	/// </summary>
	public static class StringIO
	{
		public static void DatabaseWriteString(Stream stream, DataStringEncoding encoding, string text)
		{
			byte[] bytes = Encoding.Unicode.GetBytes(text);
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write((byte)encoding);
			writer.Write(bytes.Length);
			writer.Write(bytes);
			writer.Flush();
		}

		public static string DatabaseReadString(Stream stream)
		{
			BinaryReader reader = new BinaryReader(stream);
			DataStringEncoding encoding = (DataStringEncoding)reader.ReadByte();
			if (encoding != DataStringEncoding.UCS)
				throw new InvalidDataException("Unknown string encoding " + encoding);
			int length = reader.ReadInt32();
			byte[] bytes = reader.ReadBytes(length);
			if (bytes.Length != length)
				throw new EndOfStreamException();
			return Encoding.Unicode.GetString(bytes);
		}
	}
}
