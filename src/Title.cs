using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// The start, and the title sequence that UpdateStarting and DrawStarting run: a logo brought in,
/// held and faded, then the title until the decide key, then the title's fade out.
/// </summary>
internal unsafe partial class Module
{
	/// <summary>
	/// The global device, created by Main; LoadText and the drawing code read it.
	/// </summary>
	public static IDirect3DDevice9* lpD3DDevice;

	/// <summary>
	/// The id of the scene that follows the title; 0 in Starting means the title goes on.
	/// </summary>
	public static int NextScene = 1;

	[UnmanagedFunctionPointer(CallingConvention.StdCall)]
	private delegate int WindowProcedure(HWND__* hWnd, uint msg, uint wParam, int lParam);

	// Kept alive for as long as the window may call it.
	private static readonly WindowProcedure windowProcedure = WndProc;

	/// <summary>
	/// Makes the window and the device, then runs the title, one frame every 16 ms, until the
	/// title stores the next scene's id or the quit message arrives.
	/// </summary>
	public static int Main()
	{
		// The CApp keeps the window at 0, Direct3D at 4, the device at 8 and the title at 12.
		CApp app;
		Module.ConstructApp(&app);
		fixed (byte* name = Ansi("Game"))
		{
			tagWNDCLASSA wc;
			Module.memset(&wc, 0, 40u);
			*(int*)((nint)(&wc) + 4) = (int)Marshal.GetFunctionPointerForDelegate(windowProcedure);
			*(sbyte**)((nint)(&wc) + 36) = (sbyte*)name;
			Module.RegisterClassA(&wc);
			// WS_OVERLAPPEDWINDOW at CW_USEDEFAULT, 640 by 480.
			*(HWND__**)(&app) = Module.CreateWindowExA(0u, (sbyte*)name, (sbyte*)name, 13565952u, int.MinValue, int.MinValue, 640, 480, null, null, null, null);
		}
		HWND__* hWnd = *(HWND__**)(&app);
		Module.ShowWindow(hWnd, 1);
		IDirect3D9* d3d = Module.Direct3DCreate9(32u);
		*((int*)(&app) + 1) = (int)d3d;
		// D3DPRESENT_PARAMETERS: a discarding swap effect (24) in a window (28, 32).
		int* presentParameters = stackalloc int[14];
		presentParameters[6] = 1;
		presentParameters[7] = (int)hWnd;
		presentParameters[8] = 1;
		// IDirect3D9::CreateDevice (slot 16): the default adapter, HAL, software vertex processing.
		fixed (IDirect3DDevice9** device = &Module.lpD3DDevice)
		{
			((delegate* unmanaged[Stdcall]<IDirect3D9*, uint, int, HWND__*, uint, int*, IDirect3DDevice9**, int>)(*(int*)(*(int*)d3d + 64)))(d3d, 0u, 1, hWnd, 32u, presentParameters, device);
		}
		*((int*)(&app) + 2) = (int)Module.lpD3DDevice;
		Starting* starting = (Starting*)Module.@new(216u);
		Module.memset(starting, 0, 216u);
		*((int*)(&app) + 3) = (int)starting;
		tagMSG msg;
		uint last = Module.timeGetTime();
		while (*((int*)starting + 2) == 0)
		{
			if (Module.PeekMessageA(&msg, null, 0u, 0u, 1u) != 0)
			{
				// WM_QUIT ends the program with its code.
				if (*((uint*)(&msg) + 1) == 18u)
				{
					return *((int*)(&msg) + 2);
				}
				Module.TranslateMessage(&msg);
				Module.DispatchMessageA(&msg);
			}
			else if (Module.timeGetTime() - last >= 16u)
			{
				last = Module.timeGetTime();
				Module.RunStartingFrame(starting);
			}
		}
		return 0;
	}

	/// <summary>
	/// One frame of the title: its update, then its drawing in a scene on a cleared target.
	/// </summary>
	public static void RunStartingFrame(Starting* starting)
	{
		Module.UpdateStarting(starting);
		IDirect3DDevice9* device = Module.lpD3DDevice;
		// Clear (slot 43) the target to black, then BeginScene (41), EndScene (42), Present (17).
		((delegate* unmanaged[Stdcall]<IDirect3DDevice9*, uint, void*, uint, uint, float, uint, int>)(*(int*)(*(int*)device + 172)))(device, 0u, null, 1u, 4278190080u, 1f, 0u);
		((delegate* unmanaged[Stdcall]<IDirect3DDevice9*, int>)(*(int*)(*(int*)device + 164)))(device);
		Module.DrawStarting(starting);
		((delegate* unmanaged[Stdcall]<IDirect3DDevice9*, int>)(*(int*)(*(int*)device + 168)))(device);
		((delegate* unmanaged[Stdcall]<IDirect3DDevice9*, void*, void*, HWND__*, void*, int>)(*(int*)(*(int*)device + 68)))(device, null, null, null, null);
	}

	/// <summary>
	/// WM_DESTROY and the Escape key post the quit message; every other message goes to
	/// DefWindowProcA.
	/// </summary>
	public static int WndProc(HWND__* hWnd, uint msg, uint wParam, int lParam)
	{
		if (msg == 2u || (msg == 256u && wParam == 27u))
		{
			Module.PostQuitMessage(0);
			return 0;
		}
		return Module.DefWindowProcA(hWnd, msg, wParam, lParam);
	}

	/// <summary>
	/// A C string's bytes, with its terminating zero.
	/// </summary>
	public static byte[] Ansi(string text)
	{
		return Encoding.ASCII.GetBytes(text + "\0");
	}

	/// <summary>
	/// Phase 0: loads the logo, the title and their sprite once and starts the title music, then
	/// brings the logo in, its brightness (at 124) rising by 5 a frame until it is full.
	/// </summary>
	public static void UpdateLogoFadeIn(Starting* self)
	{
		if (*((int*)self + 6) == 0)
		{
			fixed (byte* logo = Ansi("data/logo.bmp"), title = Ansi("data/title.bmp"), music = Ansi("data/title.wav"), alias = Ansi("title"))
			{
				Module.LoadText((IDirect3DTexture9**)((nint)self + 16), (sbyte*)logo, 0, 0, 0u);
				Module.LoadText((IDirect3DTexture9**)((nint)self + 20), (sbyte*)title, 0, 0, 0u);
				Module.PlaySound((CSound*)((nint)self + 184), (sbyte*)music, (sbyte*)alias);
			}
			Module.D3DXCreateSprite(Module.lpD3DDevice, (ID3DXSprite**)((nint)self + 24));
		}
		*((int*)self + 31) = *((int*)self + 31) + 5;
		if (*((int*)self + 31) >= 255)
		{
			*((int*)self + 31) = 255;
			*((int*)self + 3) = 1;
		}
	}

	/// <summary>
	/// Phase 1: holds the logo for 60 frames, then its fade begins.
	/// </summary>
	public static void UpdateLogoHold(Starting* self)
	{
		*((int*)self + 7) = *((int*)self + 7) + 1;
		if (*((int*)self + 7) >= 60)
		{
			*((int*)self + 3) = 2;
		}
	}

	/// <summary>
	/// Phase 3: shows the title until the decide key, Enter, is pressed, then its fade begins.
	/// </summary>
	public static void UpdateTitle(Starting* self)
	{
		if ((Module.GetAsyncKeyState(13) & 32768) != 0)
		{
			*((int*)self + 3) = 4;
		}
	}

	/// <summary>
	/// Phase 0 draws the logo at its brightness.
	/// </summary>
	public static void DrawLogoFadeIn(Starting* self)
	{
		Module.DrawPicture(self, *(IDirect3DTexture9**)((nint)self + 16), *((int*)self + 31));
	}

	/// <summary>
	/// Phases 1 and 2 draw the logo at its brightness less the fade value.
	/// </summary>
	public static void DrawLogo(Starting* self)
	{
		Module.DrawPicture(self, *(IDirect3DTexture9**)((nint)self + 16), *((int*)self + 31) - *((int*)self + 19));
	}

	/// <summary>
	/// Phases 3 and 4 draw the title at the brightness that phase 2 pins, less the fade value.
	/// </summary>
	public static void DrawTitle(Starting* self)
	{
		Module.DrawPicture(self, *(IDirect3DTexture9**)((nint)self + 20), *((int*)self + 31) - *((int*)self + 19));
	}

	/// <summary>
	/// Draws a picture with the title's sprite, white with the given alpha (below 0 counts as 0).
	/// </summary>
	public static void DrawPicture(Starting* self, IDirect3DTexture9* texture, int alpha)
	{
		D3DXCOLOR color;
		Module.ConstructColor(&color, 1f, 1f, 1f, alpha / 255f);
		ID3DXSprite* sprite = *(ID3DXSprite**)((nint)self + 24);
		// ID3DXSprite: Begin (slot 8) with alpha blending, Draw (9), End (11).
		((delegate* unmanaged[Stdcall]<ID3DXSprite*, uint, int>)(*(int*)(*(int*)sprite + 32)))(sprite, 16u);
		((delegate* unmanaged[Stdcall]<ID3DXSprite*, IDirect3DTexture9*, tagRECT*, D3DXVECTOR3*, D3DXVECTOR3*, uint, int>)(*(int*)(*(int*)sprite + 36)))(sprite, texture, null, null, null, Module.ColorToArgb(&color));
		((delegate* unmanaged[Stdcall]<ID3DXSprite*, int>)(*(int*)(*(int*)sprite + 44)))(sprite);
	}

	/// <summary>
	/// Opens a wave file through MCI under the sound's alias (kept in the CSound) and plays it
	/// from the start.
	/// </summary>
	public static void PlaySound(CSound* self, sbyte* fileName, sbyte* alias)
	{
		Module.memcpy(self, alias, Module.strlen(alias) + 1u);
		Module.Mci("open \"" + new string(fileName) + "\" type waveaudio alias " + new string(alias), null, 0u);
		Module.Mci("play " + new string(alias) + " from 0", null, 0u);
	}

	/// <summary>
	/// The music's update, every frame: once MCI reports it stopped, it plays again from the
	/// start, so that it loops. A sound never played has no alias and is left alone.
	/// </summary>
	public static void UpdateSound(CSound* self)
	{
		if (*(sbyte*)self != 0)
		{
			sbyte* mode = stackalloc sbyte[16];
			Module.Mci("status " + new string((sbyte*)self) + " mode", mode, 16u);
			if (new string(mode) == "stopped")
			{
				Module.Mci("play " + new string((sbyte*)self) + " from 0", null, 0u);
			}
		}
	}

	public static uint Mci(string command, sbyte* answer, uint answerSize)
	{
		fixed (byte* text = Ansi(command))
		{
			return Module.mciSendStringA((sbyte*)text, answer, answerSize, null);
		}
	}
}
