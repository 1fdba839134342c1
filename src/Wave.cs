/// <summary>
/// Reading a RIFF wave file's format and data through mmio.
/// </summary>
internal unsafe partial class Module
{
	/// <summary>
	/// Descends into the file's RIFF chunk, which must be of form WAVE, reads the format of its
	/// "fmt " chunk into a new block returned through ppwfxInfo (a PCM format with cbSize 0, any
	/// other with its cbSize and that many extra bytes), and ascends out of "fmt ". Every failure
	/// returns E_FAIL, with *ppwfxInfo null.
	/// </summary>
	public static int ReadMMIO(HMMIO__* hmmioIn, _MMCKINFO* pckInRIFF, tWAVEFORMATEX** ppwfxInfo)
	{
		_MMCKINFO ckIn;
		byte* pcmWaveFormat = stackalloc byte[16];
		ushort cbExtraBytes = 0;
		*ppwfxInfo = null;
		if (Module.mmioDescend(hmmioIn, pckInRIFF, null, 0u) != 0u)
		{
			return -2147467259;
		}
		// "RIFF" of form "WAVE".
		if (*((int*)pckInRIFF) != 1179011410 || *((int*)pckInRIFF + 2) != 1163280727)
		{
			return -2147467259;
		}
		// Flag 16 finds the "fmt " chunk inside the RIFF chunk.
		*((int*)(&ckIn)) = 544501094;
		if (Module.mmioDescend(hmmioIn, &ckIn, pckInRIFF, 16u) != 0u)
		{
			return -2147467259;
		}
		if (*((uint*)(&ckIn) + 1) < 16u || Module.mmioRead(hmmioIn, (sbyte*)pcmWaveFormat, 16) != 16)
		{
			return -2147467259;
		}
		// A format other than PCM (tag 1) carries its extra bytes' count next.
		if (*(ushort*)pcmWaveFormat != 1 && Module.mmioRead(hmmioIn, (sbyte*)(&cbExtraBytes), 2) != 2)
		{
			return -2147467259;
		}
		tWAVEFORMATEX* format = (tWAVEFORMATEX*)Module.@new(18u + cbExtraBytes);
		if (format == null)
		{
			return -2147467259;
		}
		Module.memcpy(format, pcmWaveFormat, 16u);
		*(ushort*)((nint)format + 16) = cbExtraBytes;
		if ((cbExtraBytes != 0 && Module.mmioRead(hmmioIn, (sbyte*)format + 18, cbExtraBytes) != cbExtraBytes) || Module.mmioAscend(hmmioIn, &ckIn, 0u) != 0u)
		{
			Module.delete(format);
			return -2147467259;
		}
		*ppwfxInfo = format;
		return 0;
	}

	/// <summary>
	/// Copies up to cbRead bytes of the data chunk, never more than what is left of it (pckIn's
	/// size, lowered by what is copied), through the mmio buffer, and reports the count. E_FAIL
	/// when mmio fails or the file ends early.
	/// </summary>
	public static int WaveReadFile(HMMIO__* hmmioIn, uint cbRead, byte* pbDest, _MMCKINFO* pckIn, uint* cbActualRead)
	{
		_MMIOINFO mmioinfoIn;
		*cbActualRead = 0u;
		if (Module.mmioGetInfo(hmmioIn, &mmioinfoIn, 0u) != 0u)
		{
			return -2147467259;
		}
		uint cbDataIn = cbRead;
		if (cbDataIn > *((uint*)pckIn + 1))
		{
			cbDataIn = *((uint*)pckIn + 1);
		}
		// The buffer's next byte is at 28 and its end at 32; flag 0 (MMIO_READ) refills it.
		for (uint i = 0u; i < cbDataIn; i++)
		{
			if (*((int*)(&mmioinfoIn) + 7) == *((int*)(&mmioinfoIn) + 8))
			{
				if (Module.mmioAdvance(hmmioIn, &mmioinfoIn, 0u) != 0u || *((int*)(&mmioinfoIn) + 7) == *((int*)(&mmioinfoIn) + 8))
				{
					return -2147467259;
				}
			}
			pbDest[i] = **(byte**)((nint)(&mmioinfoIn) + 28);
			*((int*)(&mmioinfoIn) + 7) = *((int*)(&mmioinfoIn) + 7) + 1;
		}
		*((uint*)pckIn + 1) = *((uint*)pckIn + 1) - cbDataIn;
		if (Module.mmioSetInfo(hmmioIn, &mmioinfoIn, 0u) != 0u)
		{
			return -2147467259;
		}
		*cbActualRead = cbDataIn;
		return 0;
	}
}
