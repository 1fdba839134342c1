/*
 * Checks the wave reader against files built in memory. Wave and Chunk assemble a RIFF file with
 * padded chunks, and Open writes it to a temporary file and opens it. ReadAll drains the reader in
 * fixed pieces until a read gives 0 bytes, and Bytes copies unmanaged memory out for comparison.
 * The reader's first field holds the format pointer, which must be 0 after a failed open or a
 * destroy.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Xunit;

public unsafe class WaveTests
{
	// A RIFF wave at 8000 bytes a second: the format (PCM, or another tag with its extra bytes),
	// an odd-sized LIST chunk, then the data.
	internal static byte[] Wave(ushort tag, byte[] extra, int dataLength, string form = "WAVE")
	{
		var format = new MemoryStream();
		var writer = new BinaryWriter(format);
		// Tag, 1 channel, 8000 samples and 8000 bytes a second, block align 1 and 8 bits; other
		// tags add a size word and the extra bytes.
		writer.Write(tag); writer.Write((ushort)1); writer.Write(8000); writer.Write(8000); writer.Write((ushort)1); writer.Write((ushort)8);
		if (tag != 1)
		{
			writer.Write((ushort)extra.Length); writer.Write(extra);
		}
		// Data bytes follow i × 7 mod 256, so a shifted or lost byte shows up.
		byte[] data = Enumerable.Range(0, dataLength).Select(i => (byte)(i * 7)).ToArray();
		// The 3-byte LIST chunk sits between format and data with one pad byte, so the reader has
		// to skip odd sizes rounded up.
		byte[] body = Chunk("fmt ", format.ToArray()).Concat(Chunk("LIST", new byte[] { 1, 2, 3 })).Concat(Chunk("data", data)).ToArray();
		return Chunk("RIFF", Encoding.ASCII.GetBytes(form).Concat(body).ToArray());
	}

	private static byte[] Chunk(string id, byte[] data)
	{
		// An odd size gets one zero pad byte, which the size field leaves out.
		return Encoding.ASCII.GetBytes(id).Concat(BitConverter.GetBytes(data.Length)).Concat(data).Concat(new byte[data.Length % 2]).ToArray();
	}

	internal static byte[] Bytes(void* from, int count)
	{
		byte[] bytes = new byte[count];
		Marshal.Copy((IntPtr)from, bytes, 0, count);
		return bytes;
	}

	private static int Open(CWaveSoundRead* reader, byte[] file)
	{
		string path = Path.GetTempFileName();
		File.WriteAllBytes(path, file);
		Module.ConstructWaveSoundRead(reader);
		fixed (byte* name = Module.Ansi(path))
		{
			return Module.OpenWaveSoundRead(reader, (sbyte*)name);
		}
	}

	private static byte[] ReadAll(CWaveSoundRead* reader, uint piece)
	{
		var read = new MemoryStream();
		byte[] buffer = new byte[piece];
		uint count;
		do
		{
			fixed (byte* destination = buffer)
			{
				// Every call must succeed, and a count of 0 ends the loop.
				Assert.Equal(0, Module.ReadWaveSoundRead(reader, piece, destination, &count));
			}
			read.Write(buffer, 0, (int)count);
		}
		while (count != 0u);
		return read.ToArray();
	}

	[Fact]
	public void WaveIsReadInPiecesAndFromTheStartAgain()
	{
		CWaveSoundRead reader;
		byte[] file = Wave(1, null, 10001);
		Assert.Equal(0, Open(&reader, file));
		tWAVEFORMATEX* format = *(tWAVEFORMATEX**)&reader;
		// Tag 1, 1 channel, 8000 twice, block 1, 8 bits and a zero extra size: 18 bytes, though
		// the fmt chunk held only 16.
		Assert.Equal(new byte[] { 1, 0, 1, 0, 64, 31, 0, 0, 64, 31, 0, 0, 1, 0, 8, 0, 0, 0 }, Bytes(format, 18));
		// The 10001 data bytes end just before the final pad byte.
		byte[] data = file.Skip(file.Length - 10002).Take(10001).ToArray();
		// 3000-byte pieces read 3000, 3000, 3000 and 1001, then 0; after the reset, 4096-byte
		// pieces give 4096, 4096 and 1809.
		Assert.Equal(data, ReadAll(&reader, 3000u));
		Assert.Equal(0, Module.ResetWaveSoundRead(&reader));
		Assert.Equal(data, ReadAll(&reader, 4096u));
		Module.DestroyWaveSoundRead(&reader);
		Assert.Equal(0, *(int*)&reader);
	}

	[Fact]
	public void MissingFileNotWaveOrShortFormatFail()
	{
		CWaveSoundRead reader;
		Module.ConstructWaveSoundRead(&reader);
		fixed (byte* name = Module.Ansi("no/such.wav"))
		{
			Assert.True(Module.OpenWaveSoundRead(&reader, (sbyte*)name) < 0);
		}
		// A RIFF whose form is not WAVE must fail and leave the format pointer at 0.
		Assert.True(Open(&reader, Wave(1, null, 10, "AVI ")) < 0);
		Assert.Equal(0, *(int*)&reader);
		byte[] shortFormat = Wave(1, null, 10);
		// Byte 16 is the low byte of the fmt chunk's size, cut from 16 to 14, and that open must
		// fail.
		shortFormat[16] = 14;
		Assert.True(Open(&reader, shortFormat) < 0);
		Assert.Equal(0, *(int*)&reader);
	}

	[Fact]
	public void OtherFormatKeepsItsExtraBytes()
	{
		CWaveSoundRead reader;
		Assert.Equal(0, Open(&reader, Wave(2, new byte[] { 9, 8, 7, 6 }, 100)));
		tWAVEFORMATEX* format = *(tWAVEFORMATEX**)&reader;
		Assert.Equal(new byte[] { 2, 0 }, Bytes(format, 2));
		// At byte 16 come the extra size 4 and then the extra bytes as given.
		Assert.Equal(new byte[] { 4, 0, 9, 8, 7, 6 }, Bytes((byte*)format + 16, 6));
		Assert.Equal(100, ReadAll(&reader, 64u).Length);
		Module.DestroyWaveSoundRead(&reader);
	}
}
