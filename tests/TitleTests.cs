/*
 * Drives the title scene frame by frame and the music loop. Drawn sprites are read from console
 * output and sound state from MCI status strings. MakeDevice must run first to put a device in
 * Module.lpD3DDevice. Frames swaps Console.Out for a buffer around each batch of RunStartingFrame
 * calls and keeps each line's text after the first colon and its space.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

public unsafe class TitleTests
{
	internal static void MakeDevice()
	{
		IDirect3D9* d3d = Module.Direct3DCreate9(32u);
		// Calls the IDirect3D9 vtable slot at byte 64 (index 16, CreateDevice) with a null window
		// and null parameters, writing the device straight into Module.lpD3DDevice.
		fixed (IDirect3DDevice9** device = &Module.lpD3DDevice)
		{
			((delegate* unmanaged[Stdcall]<IDirect3D9*, uint, int, HWND__*, uint, int*, IDirect3DDevice9**, int>)(*(int*)(*(int*)d3d + 64)))(d3d, 0u, 1, null, 32u, null, device);
		}
	}

	private static string[] Frames(Starting* starting, int count)
	{
		var output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		for (int i = 0; i < count; i++)
		{
			Module.RunStartingFrame(starting);
		}
		Console.SetOut(console);
		// Removing empty entries drops the final blank; a line with no colon loses its first
		// character, since IndexOf gives −1 and −1 + 2 = 1.
		return output.ToString().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(line => line.Substring(line.IndexOf(':') + 2)).ToArray();
	}

	[Fact]
	public void TitleBringsInHoldsFadesTheLogoThenShowsAndFadesTheTitle()
	{
		MakeDevice();
		Starting* starting = (Starting*)Module.@new(216u);
		Module.memset(starting, 0, 216u);
		// Phase 0: the logo comes in by 5 a frame, then phase 1 holds it for 60 frames.
		string[] frames = Frames(starting, 51);
		Assert.Equal("sprite data/logo.bmp 05ffffff", frames[0]);
		// 51 frames × 5 = 255, so the last frame of phase 0 is fully opaque.
		Assert.Equal("sprite data/logo.bmp ffffffff", frames[50]);
		Assert.Equal(1, *((int*)starting + 3));
		// The 59 hold frames draw nothing, and phase, int 3, stays 1.
		Assert.Empty(Frames(starting, 59));
		Assert.Equal(1, *((int*)starting + 3));
		// Phase 2 fades it until the fade passes 255; the title shows at 255 less the fade of 10.
		frames = Frames(starting, 53);
		Assert.Equal("sprite data/logo.bmp faffffff", frames[0]);
		// 255 − 51 × 5 = 0 at frame 50, and the title follows at f5, which is 245.
		Assert.Equal("sprite data/logo.bmp 00ffffff", frames[50]);
		Assert.Equal("sprite data/title.bmp f5ffffff", frames[51]);
		Assert.Equal((3, 10, 255), (*((int*)starting + 3), *((int*)starting + 19), *((int*)starting + 31)));
		// Only the decide key ends phase 3.
		Module.PressKey(null, 'X');
		// A key other than Enter draws nothing for 5 frames.
		Assert.Empty(Frames(starting, 5));
		Module.PressKey(null, 13);
		frames = Frames(starting, 50);
		// After 50 frames int 2 is still 0; the next frame draws the title at alpha 0 and sets int
		// 2 to Module.NextScene.
		Assert.Equal(0, *((int*)starting + 2));
		frames = frames.Concat(Frames(starting, 1)).ToArray();
		Assert.Equal("sprite data/title.bmp 00ffffff", frames.Last());
		Assert.Equal(Module.NextScene, *((int*)starting + 2));
		Assert.NotEqual(0, Module.NextScene);
		// Removes the "title" alias from the shared MCI table so later tests start without it.
		Module.Mci("close title", null, 0u);
	}

	[Fact]
	public void MusicPlaysAgainOnceItStops()
	{
		CSound sound;
		Module.memset(&sound, 0, 32u);
		Module.UpdateSound(&sound);
		string file = Path.Combine(Path.GetTempPath(), "short.wav");
		// 400 data bytes at 8000 bytes a second last 50 ms, so the 150 ms sleep outlasts the wave.
		File.WriteAllBytes(file, WaveTests.Wave(1, new byte[0], 400));
		sbyte* mode = stackalloc sbyte[16];
		fixed (byte* name = Module.Ansi(file), alias = Module.Ansi("short"))
		{
			Module.PlaySound(&sound, (sbyte*)name, (sbyte*)alias);
		}
		Module.UpdateSound(&sound);
		Module.Mci("status short mode", mode, 16u);
		Assert.Equal("playing", new string(mode));
		Thread.Sleep(150);
		Module.Mci("status short mode", mode, 16u);
		Assert.Equal("stopped", new string(mode));
		// Once the status reads stopped, UpdateSound is expected to start the music again.
		Module.UpdateSound(&sound);
		Module.Mci("status short mode", mode, 16u);
		Assert.Equal("playing", new string(mode));
		Module.Mci("close short", null, 0u);
	}
}
