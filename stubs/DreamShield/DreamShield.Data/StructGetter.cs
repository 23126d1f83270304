// Stand-in for the DreamShield installer framework (stubs/DreamShield): written from its callers.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace DreamShield.Data
{
	/// <summary>
	/// A struct read and written as its marshalled bytes.
	/// </summary>
	public static class StructGetter
	{
		public static int SizeOf(object block)
		{
			return Marshal.SizeOf(block);
		}

		public static void WriteBlock(Stream stream, object block)
		{
			byte[] bytes = new byte[Marshal.SizeOf(block)];
			GCHandle handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
			try
			{
				Marshal.StructureToPtr(block, handle.AddrOfPinnedObject(), false);
			}
			finally
			{
				handle.Free();
			}
			stream.Write(bytes, 0, bytes.Length);
		}

		public static object ReadBlock(Stream stream, Type type)
		{
			byte[] bytes = new byte[Marshal.SizeOf(type)];
			if (stream.Read(bytes, 0, bytes.Length) != bytes.Length)
				throw new EndOfStreamException();
			GCHandle handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
			try
			{
				return Marshal.PtrToStructure(handle.AddrOfPinnedObject(), type);
			}
			finally
			{
				handle.Free();
			}
		}
	}
}
