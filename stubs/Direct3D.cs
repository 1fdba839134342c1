// Stand-in for Direct3D 9 and D3DX 9: no renderer. The device writes one line to standard output
// for each presented frame that differs from the one before, naming what was drawn: each sprite's
// picture file and colour, and each mesh subset with its material's diffuse colour. Textures come
// from real files (a missing one fails), and the frame hierarchy, matrix product and skin info do
// the real work. Objects are blocks whose first word points at a vtable with the real interfaces'
// slot numbers; only the slots the game calls are filled.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

internal unsafe partial class Module
{
	[UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int StubMethod0(int self);
	[UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int StubMethod1(int self, int a);
	[UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int StubMethod2(int self, int a, int b);
	[UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int StubMethod4(int self, int a, int b, int c, int d);
	[UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int StubMethod5(int self, int a, int b, int c, int d, int e);
	[UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int StubMethod6(int self, int a, int b, int c, int d, int e, int f);
	[UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int StubClear(int self, uint count, int rects, uint flags, uint color, float z, uint stencil);

	// The delegates behind every vtable, kept alive.
	private static readonly List<Delegate> stubMethods = new List<Delegate>();

	/// <summary>What the scene since the last BeginScene drew, in order.</summary>
	internal static readonly List<string> sceneDrawn = new List<string>();

	/// <summary>The device's transforms by state (256 + i is world matrix i), 16 floats each.</summary>
	internal static readonly Dictionary<uint, float[]> deviceTransforms = new Dictionary<uint, float[]>();

	private static float[] deviceMaterial = new float[17];
	private static string lastFrame;
	private static int frameNumber;

	// Slots 1 and 2 of every object: AddRef and Release on the count at 4; Release frees at zero.
	private static int* StubVtable(int count, params (int slot, Delegate method)[] methods)
	{
		int* vtable = (int*)Marshal.AllocHGlobal(count * 4);
		for (int i = 0; i < count; i++)
		{
			vtable[i] = 0;
		}
		StubMethod0 addRef = self => ++*((int*)self + 1);
		StubMethod0 release = self =>
		{
			int left = --*((int*)self + 1);
			if (left == 0)
			{
				Marshal.FreeHGlobal((IntPtr)self);
			}
			return left;
		};
		var all = new List<(int slot, Delegate method)>(methods) { (1, addRef), (2, release) };
		foreach (var (slot, method) in all)
		{
			stubMethods.Add(method);
			vtable[slot] = (int)Marshal.GetFunctionPointerForDelegate(method);
		}
		return vtable;
	}

	// A zeroed object of the given size (at least 8) with one reference.
	private static int* StubObject(int* vtable, int size)
	{
		int* self = (int*)Marshal.AllocHGlobal(size);
		for (int i = 0; i < size / 4; i++)
		{
			self[i] = 0;
		}
		self[0] = (int)vtable;
		self[1] = 1;
		return self;
	}

	// An object holding a C string at 8.
	private static int* StubNamedObject(int* vtable, string name)
	{
		byte[] text = Ansi(name);
		int* self = StubObject(vtable, 8 + (text.Length + 3) / 4 * 4);
		Marshal.Copy(text, 0, (IntPtr)(self + 2), text.Length);
		return self;
	}

	private static string StubName(int self)
	{
		return new string((sbyte*)self + 8);
	}

	private static string ArgbText(float* color)
	{
		D3DXCOLOR c;
		Module.ConstructColor(&c, color[0], color[1], color[2], color[3]);
		return Module.ColorToArgb(&c).ToString("x8");
	}

	// IDirect3D9: CreateDevice is slot 16.
	private static readonly int* direct3DVtable = StubVtable(17,
		(16, (StubMethod6)((self, adapter, type, window, flags, parameters, device) =>
		{
			*(int*)device = (int)StubObject(deviceVtable, 8);
			return 0;
		})));

	// IDirect3DDevice9: Present 17, BeginScene 41, EndScene 42, Clear 43, SetTransform 44, SetMaterial 49.
	private static readonly int* deviceVtable = StubVtable(50,
		(17, (StubMethod4)((self, source, dest, window, dirty) =>
		{
			frameNumber++;
			string frame = sceneDrawn.Count == 0 ? "nothing" : string.Join(", ", sceneDrawn);
			if (frame != lastFrame)
			{
				Console.WriteLine("frame " + frameNumber + ": " + frame);
				lastFrame = frame;
			}
			return 0;
		})),
		(41, (StubMethod0)(self =>
		{
			sceneDrawn.Clear();
			return 0;
		})),
		(42, (StubMethod0)(self => 0)),
		(43, (StubClear)((self, count, rects, flags, color, z, stencil) => 0)),
		(44, (StubMethod2)((self, state, matrix) =>
		{
			float[] copy = new float[16];
			Marshal.Copy((IntPtr)matrix, copy, 0, 16);
			deviceTransforms[(uint)state] = copy;
			return 0;
		})),
		(49, (StubMethod1)((self, material) =>
		{
			Marshal.Copy((IntPtr)material, deviceMaterial, 0, 17);
			return 0;
		})));

	// IDirect3DTexture9: only IUnknown; the picture's file name is kept at 8.
	private static readonly int* textureVtable = StubVtable(3);

	// ID3DXSprite: Begin 8, Draw 9, End 11. A draw without a texture fails, as in D3DX.
	private static readonly int* spriteVtable = StubVtable(12,
		(8, (StubMethod1)((self, flags) => 0)),
		(9, (StubMethod5)((self, texture, rect, center, position, color) =>
		{
			if (texture == 0)
			{
				return -2005530516;
			}
			sceneDrawn.Add("sprite " + StubName(texture) + " " + ((uint)color).ToString("x8"));
			return 0;
		})),
		(11, (StubMethod0)(self => 0)));

	// ID3DXMesh: DrawSubset is slot 3; the mesh's name is kept at 8.
	private static readonly int* meshVtable = StubVtable(4,
		(3, (StubMethod1)((self, subset) =>
		{
			fixed (float* diffuse = deviceMaterial)
			{
				sceneDrawn.Add("mesh " + StubName(self) + " subset " + subset + " " + ArgbText(diffuse));
			}
			return 0;
		})));

	// ID3DXSkinInfo: GetNumBones 9, GetBoneName 15, GetBoneOffsetMatrix 17. The bone count is at
	// 8, then each bone's record of 96 bytes: its name (32) and its offset matrix (64).
	private static readonly int* skinInfoVtable = StubVtable(18,
		(9, (StubMethod0)(self => *((int*)self + 2))),
		(15, (StubMethod1)((self, bone) => self + 12 + bone * 96)),
		(17, (StubMethod1)((self, bone) => self + 12 + bone * 96 + 32)));

	private static readonly int* animationControllerVtable = StubVtable(3);

	/// <summary>A stand-in mesh whose subsets are named in the frame line.</summary>
	internal static ID3DXMesh* NewStubMesh(string name)
	{
		return (ID3DXMesh*)StubNamedObject(meshVtable, name);
	}

	/// <summary>Stand-in skin info answering for the given bones and their offset matrices.</summary>
	internal static void* NewStubSkinInfo(string[] boneNames, D3DXMATRIX* offsets)
	{
		int* self = StubObject(skinInfoVtable, 12 + boneNames.Length * 96);
		self[2] = boneNames.Length;
		for (int i = 0; i < boneNames.Length; i++)
		{
			byte[] name = Ansi(boneNames[i]);
			Marshal.Copy(name, 0, (IntPtr)((byte*)self + 12 + i * 96), Math.Min(name.Length, 32));
			Module.memcpy((byte*)self + 12 + i * 96 + 32, offsets + i, 64u);
		}
		return self;
	}

	internal static ID3DXAnimationController* NewStubAnimationController()
	{
		return (ID3DXAnimationController*)StubObject(animationControllerVtable, 8);
	}

	public static partial IDirect3D9* Direct3DCreate9(uint p0)
	{
		return (IDirect3D9*)StubObject(direct3DVtable, 8);
	}

	public static partial int D3DXCreateSprite(IDirect3DDevice9* p0, ID3DXSprite** p1)
	{
		*p1 = (ID3DXSprite*)StubObject(spriteVtable, 8);
		return 0;
	}

	public static partial int D3DXCreateTextureFromFileExA(IDirect3DDevice9* p0, sbyte* p1, uint p2, uint p3, uint p4, uint p5, int p6, int p7, uint p8, uint p9, uint p10, _D3DXIMAGE_INFO* p11, tagPALETTEENTRY* p12, IDirect3DTexture9** p13)
	{
		string file = new string(p1);
		*p13 = null;
		if (!File.Exists(file))
		{
			// D3DXERR_INVALIDDATA
			return -2005529767;
		}
		*p13 = (IDirect3DTexture9*)StubNamedObject(textureVtable, file);
		return 0;
	}

	public static partial _D3DXFRAME* D3DXFrameFind(_D3DXFRAME* p0, sbyte* p1)
	{
		if (p0 == null)
		{
			return null;
		}
		sbyte* name = *(sbyte**)p0;
		if (name == p1 || (name != null && p1 != null && new string(name) == new string(p1)))
		{
			return p0;
		}
		_D3DXFRAME* found = D3DXFrameFind(*(_D3DXFRAME**)((nint)p0 + 76), p1);
		return found != null ? found : D3DXFrameFind(*(_D3DXFRAME**)((nint)p0 + 72), p1);
	}

	// Destroys the frame, its siblings and children, and every mesh container, through the
	// allocator's DestroyMeshContainer (slot 3) and DestroyFrame (slot 2).
	public static partial int D3DXFrameDestroy(_D3DXFRAME* p0, ID3DXAllocateHierarchy* p1)
	{
		if (p0 == null || p1 == null)
		{
			// D3DERR_INVALIDCALL
			return -2005530516;
		}
		_D3DXFRAME* sibling = *(_D3DXFRAME**)((nint)p0 + 72);
		_D3DXFRAME* child = *(_D3DXFRAME**)((nint)p0 + 76);
		if (sibling != null)
		{
			D3DXFrameDestroy(sibling, p1);
		}
		if (child != null)
		{
			D3DXFrameDestroy(child, p1);
		}
		_D3DXMESHCONTAINER* container = *(_D3DXMESHCONTAINER**)((nint)p0 + 68);
		while (container != null)
		{
			_D3DXMESHCONTAINER* next = *(_D3DXMESHCONTAINER**)((nint)container + 32);
			((delegate* unmanaged[Stdcall]<ID3DXAllocateHierarchy*, _D3DXMESHCONTAINER*, int>)(*(int*)(*(int*)p1 + 12)))(p1, container);
			container = next;
		}
		return ((delegate* unmanaged[Stdcall]<ID3DXAllocateHierarchy*, _D3DXFRAME*, int>)(*(int*)(*(int*)p1 + 8)))(p1, p0);
	}

	public static partial D3DXMATRIX* D3DXMatrixMultiply(D3DXMATRIX* p0, D3DXMATRIX* p1, D3DXMATRIX* p2)
	{
		float* product = stackalloc float[16];
		for (int row = 0; row < 4; row++)
		{
			for (int column = 0; column < 4; column++)
			{
				float sum = 0f;
				for (int k = 0; k < 4; k++)
				{
					sum += ((float*)p1)[row * 4 + k] * ((float*)p2)[k * 4 + column];
				}
				product[row * 4 + column] = sum;
			}
		}
		Module.memcpy(p0, product, 64u);
		return p0;
	}
}
