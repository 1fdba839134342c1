// Stand-in for winmm's mmio functions, reading real files: open for reading (with the buffer that
// MMIO_ALLOCBUF asks for), close, seek, read, RIFF chunk descend and ascend, and the buffer access
// of mmioGetInfo, mmioAdvance and mmioSetInfo. A handle points at the file's own _MMIOINFO, whose
// buffer fields (32-bit offsets) place the position: the buffer holds the file from lBufOffset
// (40), pchNext (28) is the next byte and pchEndRead (32) the end of what was read.
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

internal unsafe partial class Module
{
	private static readonly Dictionary<int, FileStream> mmioFiles = new Dictionary<int, FileStream>();

	// The buffer's size (20), start (24), next byte (28), end of read (32) and file offset (40).
	private static int* MmioField(HMMIO__* hmmio, int offset)
	{
		return (int*)((nint)hmmio + offset);
	}

	private static int MmioPosition(HMMIO__* hmmio)
	{
		if (*MmioField(hmmio, 24) == 0)
		{
			return (int)mmioFiles[(int)hmmio].Position;
		}
		return *MmioField(hmmio, 40) + *MmioField(hmmio, 28) - *MmioField(hmmio, 24);
	}

	// Empties the buffer at the position, so that the next buffered read fills it from there.
	private static int MmioMoveTo(HMMIO__* hmmio, long position)
	{
		if (position < 0 || position > mmioFiles[(int)hmmio].Length)
		{
			return -1;
		}
		mmioFiles[(int)hmmio].Position = position;
		*MmioField(hmmio, 40) = (int)position;
		*MmioField(hmmio, 28) = *MmioField(hmmio, 24);
		*MmioField(hmmio, 32) = *MmioField(hmmio, 24);
		return (int)position;
	}

	private static void MmioFill(HMMIO__* hmmio)
	{
		FileStream file = mmioFiles[(int)hmmio];
		int position = MmioPosition(hmmio);
		file.Position = position;
		byte[] read = new byte[*MmioField(hmmio, 20)];
		int count = file.Read(read, 0, read.Length);
		Marshal.Copy(read, 0, (System.IntPtr)(*MmioField(hmmio, 24)), count);
		*MmioField(hmmio, 40) = position;
		*MmioField(hmmio, 28) = *MmioField(hmmio, 24);
		*MmioField(hmmio, 32) = *MmioField(hmmio, 24) + count;
		*MmioField(hmmio, 44) = position + count;
	}

	public static partial HMMIO__* mmioOpenA(sbyte* p0, _MMIOINFO* p1, uint p2)
	{
		FileStream file;
		try
		{
			file = File.OpenRead(new string(p0));
		}
		catch (IOException)
		{
			return null;
		}
		HMMIO__* hmmio = (HMMIO__*)Module.@new(72u);
		Module.memset(hmmio, 0, 72u);
		mmioFiles[(int)hmmio] = file;
		*MmioField(hmmio, 68) = (int)hmmio;
		// MMIO_ALLOCBUF: a buffer of MMIO_DEFAULTBUFFER bytes.
		if ((p2 & 65536u) != 0u)
		{
			*MmioField(hmmio, 20) = 8192;
			*MmioField(hmmio, 24) = (int)Module.@new(8192u);
			MmioMoveTo(hmmio, 0);
		}
		return hmmio;
	}

	public static partial uint mmioClose(HMMIO__* p0, uint p1)
	{
		if (!mmioFiles.TryGetValue((int)p0, out FileStream file))
		{
			// MMSYSERR_INVALHANDLE
			return 5u;
		}
		file.Dispose();
		mmioFiles.Remove((int)p0);
		Module.delete(*(void**)MmioField(p0, 24));
		Module.delete(p0);
		return 0u;
	}

	public static partial int mmioSeek(HMMIO__* p0, int p1, int p2)
	{
		long origin = p2 == 0 ? 0 : p2 == 1 ? MmioPosition(p0) : mmioFiles[(int)p0].Length;
		return MmioMoveTo(p0, origin + p1);
	}

	public static partial int mmioRead(HMMIO__* p0, sbyte* p1, int p2)
	{
		if (*MmioField(p0, 24) == 0)
		{
			byte[] read = new byte[p2];
			int count = mmioFiles[(int)p0].Read(read, 0, p2);
			Marshal.Copy(read, 0, (System.IntPtr)p1, count);
			return count;
		}
		int done = 0;
		while (done < p2)
		{
			if (*MmioField(p0, 28) == *MmioField(p0, 32))
			{
				MmioFill(p0);
				if (*MmioField(p0, 28) == *MmioField(p0, 32))
				{
					break;
				}
			}
			p1[done++] = *(sbyte*)(*MmioField(p0, 28));
			*MmioField(p0, 28) += 1;
		}
		return done;
	}

	// Flags 0 (the next chunk), MMIO_FINDCHUNK (16, by ckid) and MMIO_FINDRIFF (32, a RIFF chunk
	// by form type); the search ends at the parent's end or the file's.
	public static partial uint mmioDescend(HMMIO__* p0, _MMCKINFO* p1, _MMCKINFO* p2, uint p3)
	{
		int wantedId = *(int*)p1;
		int wantedType = *((int*)p1 + 2);
		long end = p2 != null ? *((int*)p2 + 3) + *((uint*)p2 + 1) : mmioFiles[(int)p0].Length;
		while (true)
		{
			int header = MmioPosition(p0);
			// MMIOERR_CHUNKNOTFOUND
			if (header + 8 > end || mmioRead(p0, (sbyte*)p1, 8) != 8)
			{
				return 265u;
			}
			*((int*)p1 + 3) = header + 8;
			*((int*)p1 + 4) = 0;
			int id = *(int*)p1;
			// "RIFF" and "LIST" chunks carry a form type.
			bool hasType = id == 1179011410 || id == 1414744396;
			if (hasType && mmioRead(p0, (sbyte*)p1 + 8, 4) != 4)
			{
				return 265u;
			}
			if (((p3 & 16u) == 0u || id == wantedId) && ((p3 & 32u) == 0u || (id == 1179011410 && *((int*)p1 + 2) == wantedType)))
			{
				return 0u;
			}
			MmioMoveTo(p0, header + 8 + ((*((uint*)p1 + 1) + 1u) & ~1u));
		}
	}

	public static partial uint mmioAscend(HMMIO__* p0, _MMCKINFO* p1, uint p2)
	{
		return MmioMoveTo(p0, *((int*)p1 + 3) + ((*((uint*)p1 + 1) + 1u) & ~1u)) < 0 ? 263u : 0u;
	}

	public static partial uint mmioGetInfo(HMMIO__* p0, _MMIOINFO* p1, uint p2)
	{
		Module.memcpy(p1, p0, 72u);
		return 0u;
	}

	public static partial uint mmioSetInfo(HMMIO__* p0, _MMIOINFO* p1, uint p2)
	{
		*MmioField(p0, 28) = *((int*)p1 + 7);
		return 0u;
	}

	// MMIO_READ refills the buffer from the caller's position; MMIOERR_UNBUFFERED without one.
	public static partial uint mmioAdvance(HMMIO__* p0, _MMIOINFO* p1, uint p2)
	{
		if (*MmioField(p0, 24) == 0)
		{
			return 266u;
		}
		if (p1 != null)
		{
			*MmioField(p0, 28) = *((int*)p1 + 7);
		}
		MmioFill(p0);
		if (p1 != null)
		{
			Module.memcpy(p1, p0, 72u);
		}
		return 0u;
	}
}
