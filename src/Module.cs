/*
 * Binds native Win32, multimedia, Direct3D 9/D3DX, DirectSound and C runtime functions, and builds
 * small helpers on top of them. The helpers cover float math wrappers, vector, matrix and color
 * arithmetic, 16-byte aligned allocation, a RIFF wave reader, frame-tree walks for a skinned mesh,
 * an area attack over character records, and a title-screen state machine. Every struct is read
 * and written through raw byte or element offsets rather than named fields, so a struct's layout
 * must keep the offsets used here. Memory from @new, NewArray and AllocateName comes from malloc
 * and goes back through delete or DeleteArray, which both call free.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal unsafe partial class Module
{
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int ShowCursor(int p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int SetCursorPos(int p0, int p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static partial uint mciSendStringA(sbyte* p0, sbyte* p1, uint p2, HWND__* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static partial int D3DXCreateSprite(IDirect3DDevice9* p0, ID3DXSprite** p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int D3DXCreateFontA(IDirect3DDevice9* p0, int p1, uint p2, uint p3, uint p4, int p5, uint p6, uint p7, uint p8, uint p9, sbyte* p10, ID3DXFont** p11);

	/// <summary>
	/// Maps to C malloc, so the returned block is uninitialized and no constructor runs; the
	/// Construct helpers below must be applied by hand and the block released with delete.
	/// </summary>
	[DllImport("msvcrt", EntryPoint = "malloc")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void* @new(uint p0);

	/// <summary>
	/// Maps to C free; the C standard makes free of a null pointer a no-op.
	/// </summary>
	[DllImport("msvcrt", EntryPoint = "free")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void delete(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern D3DXVECTOR3* D3DXVec3Normalize(D3DXVECTOR3* p0, D3DXVECTOR3* p1);

	/// <summary>
	/// Double-precision C sqrt; sqrtf and D3DXVec3Length reach it by widening a float and narrowing
	/// the result.
	/// </summary>
	[DllImport("msvcrt")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern double sqrt(double p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern D3DXMATRIX* D3DXMatrixRotationY(D3DXMATRIX* p0, float p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern D3DXMATRIX* D3DXMatrixTranslation(D3DXMATRIX* p0, float p1, float p2, float p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern D3DXMATRIX* D3DXMatrixScaling(D3DXMATRIX* p0, float p1, float p2, float p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static partial D3DXMATRIX* D3DXMatrixMultiply(D3DXMATRIX* p0, D3DXMATRIX* p1, D3DXMATRIX* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern D3DXMATRIX* D3DXMatrixPerspectiveFovLH(D3DXMATRIX* p0, float p1, float p2, float p3, float p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern D3DXMATRIX* D3DXMatrixLookAtLH(D3DXMATRIX* p0, D3DXVECTOR3* p1, D3DXVECTOR3* p2, D3DXVECTOR3* p3);

	/// <summary>
	/// C memset; the fill value is converted to unsigned char, so only its low byte is written to
	/// each of the p2 bytes.
	/// </summary>
	[DllImport("msvcrt")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void* memset(void* p0, int p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern D3DXMATRIX* D3DXMatrixInverse(D3DXMATRIX* p0, float* p1, D3DXMATRIX* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern D3DXVECTOR3* D3DXVec3TransformCoord(D3DXVECTOR3* p0, D3DXVECTOR3* p1, D3DXMATRIX* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern D3DXMATRIX* D3DXMatrixRotationYawPitchRoll(D3DXMATRIX* p0, float p1, float p2, float p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern D3DXVECTOR3* D3DXVec3Project(D3DXVECTOR3* p0, D3DXVECTOR3* p1, _D3DVIEWPORT9* p2, D3DXMATRIX* p3, D3DXMATRIX* p4, D3DXMATRIX* p5);

	[DllImport("msvcrt")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern double atan2(double p0, double p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int D3DXIntersect(ID3DXBaseMesh* p0, D3DXVECTOR3* p1, D3DXVECTOR3* p2, int* p3, uint* p4, float* p5, float* p6, float* p7, ID3DXBuffer** p8, uint* p9);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int D3DXIntersectTri(D3DXVECTOR3* p0, D3DXVECTOR3* p1, D3DXVECTOR3* p2, D3DXVECTOR3* p3, D3DXVECTOR3* p4, float* p5, float* p6, float* p7);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static partial short GetAsyncKeyState(int p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int fclose(_iobuf* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern sbyte* fgets(sbyte* p0, int p1, _iobuf* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int strcmp(sbyte* p0, sbyte* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern _iobuf* fopen(sbyte* p0, sbyte* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static partial uint timeGetTime();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void srand(uint p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern sbyte* strcpy(sbyte* p0, sbyte* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int GetCursorPos(tagPOINT* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int ClientToScreen(HWND__* p0, tagPOINT* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int rand();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern double cos(double p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern double sin(double p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern double acos(double p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern double fabs(double p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int DirectSoundCreate8(_GUID* p0, IDirectSound8** p1, IUnknown* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static partial uint mmioAscend(HMMIO__* p0, _MMCKINFO* p1, uint p2);

	/// <summary>
	/// C memcpy; the C standard leaves overlapping source and destination undefined, so the regions
	/// passed must not overlap.
	/// </summary>
	[DllImport("msvcrt")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void* memcpy(void* p0, void* p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static partial int mmioRead(HMMIO__* p0, sbyte* p1, int p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static partial uint mmioDescend(HMMIO__* p0, _MMCKINFO* p1, _MMCKINFO* p2, uint p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static partial uint mmioClose(HMMIO__* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static partial HMMIO__* mmioOpenA(sbyte* p0, _MMIOINFO* p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static partial int mmioSeek(HMMIO__* p0, int p1, int p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static partial uint mmioSetInfo(HMMIO__* p0, _MMIOINFO* p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static partial uint mmioAdvance(HMMIO__* p0, _MMIOINFO* p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static partial uint mmioGetInfo(HMMIO__* p0, _MMIOINFO* p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static partial int DefWindowProcA(HWND__* p0, uint p1, uint p2, int p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int GetWindowRect(HWND__* p0, tagRECT* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int ReleaseDC(HWND__* p0, HDC__* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int MoveWindow(HWND__* p0, int p1, int p2, int p3, int p4, int p5);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int GetDeviceCaps(HDC__* p0, int p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern HDC__* GetDC(HWND__* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern uint timeEndPeriod(uint p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static partial int DispatchMessageA(tagMSG* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static partial int TranslateMessage(tagMSG* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int GetMessageA(tagMSG* p0, HWND__* p1, uint p2, uint p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static partial int PeekMessageA(tagMSG* p0, HWND__* p1, uint p2, uint p3, uint p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern uint timeBeginPeriod(uint p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int MessageBoxA(HWND__* p0, sbyte* p1, sbyte* p2, uint p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static partial IDirect3D9* Direct3DCreate9(uint p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int SetWindowPos(HWND__* p0, HWND__* p1, int p2, int p3, int p4, int p5, uint p6);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int AdjustWindowRect(tagRECT* p0, uint p1, int p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern HWND__* SetFocus(HWND__* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int UpdateWindow(HWND__* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static partial int ShowWindow(HWND__* p0, int p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static partial HWND__* CreateWindowExA(uint p0, sbyte* p1, sbyte* p2, uint p3, int p4, int p5, int p6, int p7, HWND__* p8, HMENU__* p9, HINSTANCE__* p10, void* p11);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static partial ushort RegisterClassA(tagWNDCLASSA* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void* GetStockObject(int p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern HICON__* LoadCursorA(HINSTANCE__* p0, sbyte* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern HICON__* LoadIconA(HINSTANCE__* p0, sbyte* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int _CrtSetDbgFlag(int p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int _CrtSetReportMode(int p0, int p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int D3DXCreateTextureFromFileA(IDirect3DDevice9* p0, sbyte* p1, IDirect3DTexture9** p2);

	[DllImport("msvcrt", EntryPoint = "malloc")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void* NewArray(uint p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int D3DXLoadMeshFromXA(sbyte* p0, uint p1, IDirect3DDevice9* p2, ID3DXBuffer** p3, ID3DXBuffer** p4, ID3DXBuffer** p5, uint* p6, ID3DXMesh** p7);

	[DllImport("msvcrt", EntryPoint = "free")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void DeleteArray(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static partial int D3DXCreateTextureFromFileExA(IDirect3DDevice9* p0, sbyte* p1, uint p2, uint p3, uint p4, uint p5, int p6, int p7, uint p8, uint p9, uint p10, _D3DXIMAGE_INFO* p11, tagPALETTEENTRY* p12, IDirect3DTexture9** p13);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static partial void PostQuitMessage(int p0);

	/// <summary>
	/// The count excludes the terminating zero byte, which is why AllocateName adds one before
	/// copying.
	/// </summary>
	[DllImport("msvcrt")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern uint strlen(sbyte* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int D3DXComputeNormals(ID3DXBaseMesh* p0, uint* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int D3DXFrameCalculateBoundingSphere(_D3DXFRAME* p0, D3DXVECTOR3* p1, float* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int D3DXLoadMeshHierarchyFromXA(sbyte* p0, uint p1, IDirect3DDevice9* p2, ID3DXAllocateHierarchy* p3, ID3DXLoadUserData* p4, _D3DXFRAME** p5, ID3DXAnimationController** p6);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static partial int D3DXFrameDestroy(_D3DXFRAME* p0, ID3DXAllocateHierarchy* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static partial _D3DXFRAME* D3DXFrameFind(_D3DXFRAME* p0, sbyte* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static partial void DrawMeshContainer(SkinMesh* p0, _D3DXMESHCONTAINER* p1, _D3DXFRAME* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern D3DXMATRIX* D3DXMatrixRotationZ(D3DXMATRIX* p0, float p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern uint _WinMainCRTStartup();

	/// <summary>
	/// Widens to double, calls C sqrt and narrows back; a negative input yields NaN rather than an
	/// exception.
	/// </summary>
	public static float sqrtf(float _X)
	{
		return (float)Module.sqrt((double)_X);
	}

	/// <summary>
	/// No-op constructor: the vector keeps whatever bytes its storage already held, which for
	/// malloc memory means undefined contents until assigned.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public static D3DXVECTOR2* ConstructVector2(D3DXVECTOR2* vector)
	{
		return vector;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static D3DXVECTOR3* ConstructVector3(D3DXVECTOR3* vector)
	{
		return vector;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static D3DXMATRIX* ConstructMatrix(D3DXMATRIX* matrix)
	{
		return matrix;
	}

	/// <summary>
	/// Copies the 16-bit half-float bit pattern unchanged, with no conversion to or from float.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public static D3DXFLOAT16* AssignFloat16(D3DXFLOAT16* value, D3DXFLOAT16* other)
	{
		*((short*)value) = *((short*)other);
		return value;
	}

	/// <summary>
	/// Stores x in the first float and y in the second, matching the two-float vector layout the
	/// rest of the code indexes.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public static D3DXVECTOR2* ConstructVector2(D3DXVECTOR2* vector, float x, float y)
	{
		*((float*)vector) = x;
		*((float*)vector + 1) = y;
		return vector;
	}

	/// <summary>
	/// Components are written to float slots 0, 1 and 2, the layout every Vector3 helper here
	/// relies on.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public static D3DXVECTOR3* ConstructVector3(D3DXVECTOR3* vector, float x, float y, float z)
	{
		*((float*)vector) = x;
		*((float*)vector + 1) = y;
		*((float*)vector + 2) = z;
		return vector;
	}

	/// <summary>
	/// The sum is written into result, not self. All three component sums are evaluated as
	/// arguments before ConstructVector3 writes, so result may alias self or other; for example
	/// (1,2,3) + (4,5,6) gives (5,7,9).
	/// </summary>
	public static D3DXVECTOR3* AddVector3(D3DXVECTOR3* self, D3DXVECTOR3* result, D3DXVECTOR3* other)
	{
		ConstructVector3(result, *((float*)self) + *((float*)other), *((float*)self + 1) + *((float*)other + 1), *((float*)self + 2) + *((float*)other + 2));
		return result;
	}

	/// <summary>
	/// Computes self minus other component by component into result; as with AddVector3, every read
	/// happens before any write, so aliasing is harmless.
	/// </summary>
	public static D3DXVECTOR3* SubtractVector3(D3DXVECTOR3* self, D3DXVECTOR3* result, D3DXVECTOR3* other)
	{
		ConstructVector3(result, *((float*)self) - *((float*)other), *((float*)self + 1) - *((float*)other + 1), *((float*)self + 2) - *((float*)other + 2));
		return result;
	}

	/// <summary>
	/// Multiplies each component by scale into result; (1,-2,3) scaled by 2 gives (2,-4,6).
	/// </summary>
	public static D3DXVECTOR3* ScaleVector3(D3DXVECTOR3* self, D3DXVECTOR3* result, float scale)
	{
		ConstructVector3(result, *((float*)self) * scale, *((float*)self + 1) * scale, *((float*)self + 2) * scale);
		return result;
	}

	/// <summary>
	/// Euclidean length: sqrt(x*x + y*y + z*z), so (3,4,0) gives 5 and the zero vector gives 0.
	/// </summary>
	public static float D3DXVec3Length(D3DXVECTOR3* pV)
	{
		return Module.sqrtf(*((float*)pV) * *((float*)pV) + *((float*)pV + 1) * *((float*)pV + 1) + *((float*)pV + 2) * *((float*)pV + 2));
	}

	/// <summary>
	/// Treats the matrix as 16 consecutive floats; slots 0, 5, 10 and 15 form the diagonal and are
	/// set to 1, every other slot to 0, so the order of the stores has no effect.
	/// </summary>
	public static D3DXMATRIX* D3DXMatrixIdentity(D3DXMATRIX* pOut)
	{
		*((float*)pOut + 14) = 0f;
		*((float*)pOut + 13) = 0f;
		*((float*)pOut + 12) = 0f;
		*((float*)pOut + 11) = 0f;
		*((float*)pOut + 9) = 0f;
		*((float*)pOut + 8) = 0f;
		*((float*)pOut + 7) = 0f;
		*((float*)pOut + 6) = 0f;
		*((float*)pOut + 4) = 0f;
		*((float*)pOut + 3) = 0f;
		*((float*)pOut + 2) = 0f;
		*((float*)pOut + 1) = 0f;
		*((float*)pOut + 15) = 1f;
		*((float*)pOut + 10) = 1f;
		*((float*)pOut + 5) = 1f;
		*((float*)pOut) = 1f;
		return pOut;
	}

	/// <summary>
	/// Only the vector at byte 64 is "constructed", and that call writes nothing; every other field
	/// stays uninitialized until InitializeAllInput runs.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public static AllInput* ConstructAllInput(AllInput* self)
	{
		ConstructVector3((D3DXVECTOR3*)((nint)self + 64));
		return self;
	}

	/// <summary>
	/// The position vector sits at byte 0 and the two-component vector at byte 16, leaving bytes 12
	/// to 15 untouched by this constructor.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public static TLVERTEX* ConstructTlVertex(TLVERTEX* vertex)
	{
		ConstructVector3((D3DXVECTOR3*)vertex);
		ConstructVector2((D3DXVECTOR2*)((nint)vertex + 16));
		return vertex;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static CHARDATA_2* ConstructCharData(CHARDATA_2* data)
	{
		ConstructVector3((D3DXVECTOR3*)data);
		return data;
	}

	public static void* DeleteSkinMesh(SkinMesh* self, uint flags)
	{
		Module.DestroySkinMesh(self);
		if ((flags & 1u) != 0u)
		{
			Module.delete(self);
		}
		return self;
	}

	/// <summary>
	/// The first argument is handed to C atan2 as its y and the second as its x, whatever the
	/// parameter names say.
	/// </summary>
	public static float atan2f(float _X, float _Y)
	{
		return (float)Module.atan2((double)_X, (double)_Y);
	}

	/// <summary>
	/// Forwards both arguments unchanged in the same order, so atan2(1f, 1f) returns about 0.785
	/// (pi/4) and atan2(1f, -1f) about 2.356.
	/// </summary>
	public static float atan2(float _Y, float _X)
	{
		return Module.atan2f(_Y, _X);
	}

	/// <summary>
	/// Reinterprets the vector as a pointer to its three consecutive floats without copying.
	/// </summary>
	public static float* Vector3ToFloatPointer(D3DXVECTOR3* vector)
	{
		return (float*)vector;
	}

	/// <summary>
	/// In-place form of AddVector3: self is overwritten and returned so the calls can be chained.
	/// </summary>
	public static D3DXVECTOR3* AddAssignVector3(D3DXVECTOR3* self, D3DXVECTOR3* other)
	{
		*((float*)self) = *((float*)self) + *((float*)other);
		*((float*)self + 1) = *((float*)self + 1) + *((float*)other + 1);
		*((float*)self + 2) = *((float*)self + 2) + *((float*)other + 2);
		return self;
	}

	/// <summary>
	/// In-place subtraction; self becomes self minus other, component by component.
	/// </summary>
	public static D3DXVECTOR3* SubtractAssignVector3(D3DXVECTOR3* self, D3DXVECTOR3* other)
	{
		*((float*)self) = *((float*)self) - *((float*)other);
		*((float*)self + 1) = *((float*)self + 1) - *((float*)other + 1);
		*((float*)self + 2) = *((float*)self + 2) - *((float*)other + 2);
		return self;
	}

	/// <summary>
	/// Uses exact float equality, so vectors differing only by rounding count as different; a NaN
	/// component makes the result 1 even when a vector is compared with itself.
	/// </summary>
	public static int Vector3NotEqual(D3DXVECTOR3* self, D3DXVECTOR3* other)
	{
		int result;
		if (*((float*)self) == *((float*)other) && *((float*)self + 1) == *((float*)other + 1) && *((float*)self + 2) == *((float*)other + 2))
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// Stores the channels in r, g, b, a order as four consecutive floats, the order ColorToArgb
	/// reads them back in.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public static D3DXCOLOR* ConstructColor(D3DXCOLOR* s, float r, float g, float b, float a)
	{
		*((float*)s) = r;
		*((float*)s + 1) = g;
		*((float*)s + 2) = b;
		*((float*)s + 3) = a;
		return s;
	}

	/// <summary>
	/// Each channel is clamped independently: 1 or more becomes 255, 0 or less becomes 0, and
	/// anything between is scaled by 255 and rounded by adding 0.5 before truncation, so 0.5 gives
	/// 128. The packed result has alpha in bits 24-31, red in 16-23, green in 8-15 and blue in 0-7;
	/// (1, 0.5, 0, 1) packs to 0xFFFF8000.
	/// </summary>
	public static uint ColorToArgb(D3DXCOLOR* color)
	{
		uint red;
		if (*((float*)color) >= 1f)
		{
			red = 255u;
		}
		else if (*((float*)color) <= 0f)
		{
			red = 0u;
		}
		else
		{
			red = (uint)(*((float*)color) * 255f + 0.5f);
		}
		uint green;
		if (*((float*)color + 1) >= 1f)
		{
			green = 255u;
		}
		else if (*((float*)color + 1) <= 0f)
		{
			green = 0u;
		}
		else
		{
			green = (uint)(*((float*)color + 1) * 255f + 0.5f);
		}
		uint blue;
		if (*((float*)color + 2) >= 1f)
		{
			blue = 255u;
		}
		else if (*((float*)color + 2) <= 0f)
		{
			blue = 0u;
		}
		else
		{
			blue = (uint)(*((float*)color + 2) * 255f + 0.5f);
		}
		uint alpha;
		if (*((float*)color + 3) >= 1f)
		{
			alpha = 255u;
		}
		else if (*((float*)color + 3) <= 0f)
		{
			alpha = 0u;
		}
		else
		{
			alpha = (uint)(*((float*)color + 3) * 255f + 0.5f);
		}
		return alpha << 24 | red << 16 | green << 8 | blue;
	}

	/// <summary>
	/// Linear interpolation pV1 + s*(pV2 - pV1) per component: s = 0 yields pV1, s = 1 yields pV2,
	/// and s outside 0..1 extrapolates. Each output component is written only after its own inputs
	/// are read, so pOut may alias either input.
	/// </summary>
	public static D3DXVECTOR3* D3DXVec3Lerp(D3DXVECTOR3* pOut, D3DXVECTOR3* pV1, D3DXVECTOR3* pV2, float s)
	{
		*((float*)pOut) = *((float*)pV1) + s * (*((float*)pV2) - *((float*)pV1));
		*((float*)pOut + 1) = *((float*)pV1 + 1) + s * (*((float*)pV2 + 1) - *((float*)pV1 + 1));
		*((float*)pOut + 2) = *((float*)pV1 + 2) + s * (*((float*)pV2 + 2) - *((float*)pV1 + 2));
		return pOut;
	}

	/// <summary>
	/// data points to an array of 92-byte records indexed by slot; Action selects the record whose
	/// values feed the attack and every record flagged at offset 80 can be hit, the Action record
	/// included when flagged. The mode short at atk+1250 picks the formula and whether targets lose
	/// or gain the short at offset 56.
	/// </summary>
	public static void ApplyAreaAttack(Battle* battle, CHARDATA_2* data, ATK* atk, int Action)
	{
		// Starts at zero because it is assigned only inside the mode branches and then raised to
		// at least 1.
		int damage = default;
		*(short*)((nint)data + Action * 92 + 60) = (short)(*(short*)((nint)data + Action * 92 + 60) - *(short*)((nint)atk + 1232));
		// The cost at atk+1232 has just been taken from the Action record's short at offset 60; a
		// result of zero or below is pinned to 0 so that value never goes negative.
		if (*(short*)((nint)data + Action * 92 + 60) <= 0)
		{
			*(short*)((nint)data + Action * 92 + 60) = 0;
		}
		// The record count comes from the int at battle+3740; records at or beyond it are never
		// touched.
		for (int target = 0; target < *(int*)((nint)battle + 3740); target++)
		{
			// Only records whose flag word at offset 80 has bit 32 set take part; all others are
			// skipped.
			if ((*(short*)((nint)data + target * 92 + 80) & 32) != 32)
			{
				continue;
			}
			// Mode 0 scales the Action record's short at 64 by the float at atk+1228 and subtracts
			// the target's short at 66; truncation happens after the subtraction, so 51 * 1.5 - 20
			// = 56.5 gives 56.
			if (*(short*)((nint)atk + 1250) == 0)
			{
				damage = (int)(*(short*)((nint)data + Action * 92 + 64) * *(float*)((nint)atk + 1228) - *(short*)((nint)data + target * 92 + 66));
			}
			else if (*(short*)((nint)atk + 1250) == 1)
			{
				damage = (int)(*(short*)((nint)data + Action * 92 + 68) * *(float*)((nint)atk + 1228) - *(short*)((nint)data + target * 92 + 70));
			}
			else if (*(short*)((nint)atk + 1250) == 2)
			{
				damage = (int)(*(short*)((nint)data + Action * 92 + 68) * *(float*)((nint)atk + 1228));
			}
			// A floor of 1 means a hit always has some effect: 10 * 1.0 - 30 = -20 becomes 1.
			if (damage < 1)
			{
				damage = 1;
			}
			// Modes 0 and 1 subtract from the target's short at offset 56; mode 2 takes the else
			// branch and adds to it.
			if (*(short*)((nint)atk + 1250) != 2)
			{
				*(short*)((nint)data + target * 92 + 56) = (short)(*(short*)((nint)data + target * 92 + 56) - damage);
				// The total at battle+3996 only accumulates hits on records whose byte at offset
				// 20 is zero.
				if (*(byte*)((nint)data + target * 92 + 20) == 0)
				{
					*(int*)((nint)battle + 3996) = *(int*)((nint)battle + 3996) + damage;
				}
				// A value at or below zero is pinned to 0, the motion call runs for the int at
				// offset 12, and for records with byte 20 zero the short counter at battle+4000 is
				// incremented.
				if (*(short*)((nint)data + target * 92 + 56) <= 0)
				{
					*(short*)((nint)data + target * 92 + 56) = 0;
					Module.SetMotion(*(int*)((nint)data + target * 92 + 12), 3u, 2u);
					if (*(byte*)((nint)data + target * 92 + 20) == 0)
					{
						*(short*)((nint)battle + 4000) = (short)(*(short*)((nint)battle + 4000) + 1);
					}
				}
			}
			else
			{
				*(short*)((nint)data + target * 92 + 56) = (short)(*(short*)((nint)data + target * 92 + 56) + damage);
				// The gain is capped by the record's short at offset 58, so 90 + 25 with a cap of
				// 100 stores 100.
				if (*(short*)((nint)data + target * 92 + 56) > *(short*)((nint)data + target * 92 + 58))
				{
					*(short*)((nint)data + target * 92 + 56) = *(short*)((nint)data + target * 92 + 58);
				}
			}
		}
	}

	/// <summary>
	/// Only the two-component vectors at bytes 16 and 24 are passed through the no-op constructor;
	/// bytes 0 to 15 are left as found.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public static EfectPoint* ConstructEffectPoint(EfectPoint* point)
	{
		ConstructVector2((D3DXVECTOR2*)((nint)point + 16));
		ConstructVector2((D3DXVECTOR2*)((nint)point + 24));
		return point;
	}

	/// <summary>
	/// Stores the battle pointer at the start, then zeros the ints at bytes 32 to 59 and the single
	/// bytes 20 to 31, 60 and 61. Bytes between the pointer and offset 20, and the vector at 64,
	/// are not written, so ConstructAllInput must not be relied on to clear them either.
	/// </summary>
	public static void InitializeAllInput(AllInput* self, Battle* lpBt)
	{
		*((Battle**)self) = lpBt;
		for (int i = 0; i < 4; i++)
		{
			*((int*)self + 8 + i) = 0;
		}
		for (int i = 0; i < 3; i++)
		{
			*((int*)self + 12 + i) = 0;
		}
		*((byte*)self + 20) = 0;
		*((byte*)self + 60) = 0;
		*((byte*)self + 21) = 0;
		*((byte*)self + 22) = 0;
		*((byte*)self + 23) = 0;
		*((byte*)self + 24) = 0;
		*((byte*)self + 25) = 0;
		*((byte*)self + 26) = 0;
		*((byte*)self + 27) = 0;
		*((byte*)self + 28) = 0;
		*((byte*)self + 29) = 0;
		*((byte*)self + 30) = 0;
		*((byte*)self + 31) = 0;
		*((byte*)self + 61) = 0;
	}

	/// <summary>
	/// Has an empty body, so calling it clears none of the fields InitializeAllInput set.
	/// </summary>
	public static void ResetAllInput(AllInput* self)
	{
	}

	/// <summary>
	/// Also empty: nothing is released, and the stored battle pointer is simply left in place.
	/// </summary>
	public static void ReleaseAllInput(AllInput* self)
	{
	}

	/// <summary>
	/// Widens to double, calls C acos and narrows; inputs outside -1..1 give NaN.
	/// </summary>
	public static float acosf(float _X)
	{
		return (float)Module.acos((double)_X);
	}

	public static float cosf(float _X)
	{
		return (float)Module.cos((double)_X);
	}

	public static float fabsf(float _X)
	{
		return (float)Module.fabs((double)_X);
	}

	public static float sinf(float _X)
	{
		return (float)Module.sin((double)_X);
	}

	/// <summary>
	/// Because this overload takes a float, a call like cos(1f) binds here and goes to cosf, while
	/// a double argument binds to the native double cos.
	/// </summary>
	public static float cos(float _X)
	{
		return Module.cosf(_X);
	}

	public static float fabs(float _X)
	{
		return Module.fabsf(_X);
	}

	public static float sin(float _X)
	{
		return Module.sinf(_X);
	}

	/// <summary>
	/// Sum of component products; (1,2,3) dot (4,5,6) = 4 + 10 + 18 = 32, and perpendicular vectors
	/// give 0.
	/// </summary>
	public static float D3DXVec3Dot(D3DXVECTOR3* pV1, D3DXVECTOR3* pV2)
	{
		return *((float*)pV1) * *((float*)pV2) + *((float*)pV1 + 1) * *((float*)pV2 + 1) + *((float*)pV1 + 2) * *((float*)pV2 + 2);
	}

	/// <summary>
	/// Scans 30 slots whose busy marker is the int at byte 8 + 4*i; the first slot holding zero
	/// receives the effect through SetEffect with that index. If all 30 are non-zero the loop ends
	/// without a call, so the effect is silently dropped.
	/// </summary>
	public static void AddEffect(CEffect* self, IDirect3DTexture9* lpUseTex, D3DXVECTOR2 dTexSize, D3DXVECTOR2 dUsePos, D3DXVECTOR2 dUseSize, D3DXVECTOR3 First, D3DXVECTOR3 Second, uint EffectNo)
	{
		for (uint i = 0u; i < 30u; i++)
		{
			if (*((int*)self + 2 + i) == 0)
			{
				Module.SetEffect(self, lpUseTex, dTexSize, dUsePos, dUseSize, First, Second, i, EffectNo);
				break;
			}
		}
	}

	/// <summary>
	/// Runs the no-op vector constructors at bytes 4, 12, 20, 44 and 56; the memory is not
	/// otherwise cleared.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public static EFFECT* ConstructEffect(EFFECT* effect)
	{
		ConstructVector2((D3DXVECTOR2*)((nint)effect + 4));
		ConstructVector2((D3DXVECTOR2*)((nint)effect + 12));
		ConstructVector2((D3DXVECTOR2*)((nint)effect + 20));
		ConstructVector3((D3DXVECTOR3*)((nint)effect + 44));
		ConstructVector3((D3DXVECTOR3*)((nint)effect + 56));
		return effect;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static TLVERTEX_EF* ConstructEffectVertex(TLVERTEX_EF* vertex)
	{
		ConstructVector3((D3DXVECTOR3*)vertex);
		ConstructVector2((D3DXVECTOR2*)((nint)vertex + 16));
		return vertex;
	}

	/// <summary>
	/// On success the open handle goes to *phmmioIn and 0 is returned. On failure a negative
	/// HRESULT (E_FAIL when the open itself fails) comes back and *phmmioIn is left untouched; if
	/// ReadMMIO fails, the handle is closed here so the caller never has to close it.
	/// </summary>
	public static int WaveOpenFile(sbyte* strFileName, HMMIO__** phmmioIn, tWAVEFORMATEX** ppwfxInfo, _MMCKINFO* pckInRIFF)
	{
		HMMIO__* hmmio = Module.mmioOpenA(strFileName, null, 65536u);
		int result;
		if (hmmio == null)
		{
			result = -2147467259;
		}
		else
		{
			int hr = Module.ReadMMIO(hmmio, pckInRIFF, ppwfxInfo);
			if (hr < 0)
			{
				Module.mmioClose(hmmio, 0u);
				result = hr;
			}
			else
			{
				*phmmioIn = hmmio;
				result = 0;
			}
		}
		return result;
	}

	/// <summary>
	/// Seeks to the RIFF chunk's data offset (the fourth int of _MMCKINFO) plus 4, skipping the
	/// four-byte form type, then stores a fixed chunk id in pckIn before descending. Either step
	/// failing returns E_FAIL; on success the file is positioned inside the chosen chunk.
	/// </summary>
	public static int WaveStartDataRead(HMMIO__** phmmioIn, _MMCKINFO* pckIn, _MMCKINFO* pckInRIFF)
	{
		int result;
		if (-1 == Module.mmioSeek(*phmmioIn, *((int*)pckInRIFF + 3) + 4, 0))
		{
			result = -2147467259;
		}
		else
		{
			*((int*)pckIn) = 1635017060;
			if (0u != Module.mmioDescend(*phmmioIn, pckIn, pckInRIFF, 16u))
			{
				result = -2147467259;
			}
			else
			{
				result = 0;
			}
		}
		return result;
	}

	/// <summary>
	/// Only the format-block pointer at offset 0 is zeroed; DestroyWaveSoundRead and
	/// OpenWaveSoundRead test it to decide whether a block is held.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public static CWaveSoundRead* ConstructWaveSoundRead(CWaveSoundRead* self)
	{
		*((int*)self) = 0;
		return self;
	}

	/// <summary>
	/// The file is closed first, then the format block is freed and its pointer zeroed, so a second
	/// destroy does not free it again.
	/// </summary>
	public static void DestroyWaveSoundRead(CWaveSoundRead* self)
	{
		Module.CloseWaveSoundRead(self);
		if (*((int*)self) != 0)
		{
			Module.delete(*(tWAVEFORMATEX**)self);
			*((int*)self) = 0;
		}
	}

	/// <summary>
	/// An earlier open is destroyed first, closing its file and freeing its format block, so the
	/// same reader can be reopened on another file without leaking.
	/// </summary>
	public static int OpenWaveSoundRead(CWaveSoundRead* self, sbyte* strFilename)
	{
		if (*((int*)self) != 0)
		{
			Module.DestroyWaveSoundRead(self);
		}
		// Layout used here: the format pointer at byte 0, the mmio handle at 4, the data-chunk
		// info at 8 and the RIFF chunk info at 28. The reset that follows fills the data-chunk
		// info and positions the file at the start of the sample data.
		int result = Module.WaveOpenFile(strFilename, (HMMIO__**)((nint)self + 4), (tWAVEFORMATEX**)self, (_MMCKINFO*)((nint)self + 28));
		if (result >= 0)
		{
			result = Module.ResetWaveSoundRead(self);
		}
		return result;
	}

	/// <summary>
	/// Rewinds by seeking back to the RIFF body and descending into the data chunk again, so it can
	/// also be called on an open reader to replay from the beginning.
	/// </summary>
	public static int ResetWaveSoundRead(CWaveSoundRead* self)
	{
		return Module.WaveStartDataRead((HMMIO__**)((nint)self + 4), (_MMCKINFO*)((nint)self + 8), (_MMCKINFO*)((nint)self + 28));
	}

	/// <summary>
	/// Reads through the handle at offset 4 using the data-chunk info at 8, which records how far
	/// into the chunk reading has got.
	/// </summary>
	public static int ReadWaveSoundRead(CWaveSoundRead* self, uint nSizeToRead, byte* pbData, uint* pnSizeRead)
	{
		return Module.WaveReadFile(*(HMMIO__**)((nint)self + 4), nSizeToRead, pbData, (_MMCKINFO*)((nint)self + 8), pnSizeRead);
	}

	/// <summary>
	/// Returns 0 whatever mmioClose reports, and the handle at offset 4 is not cleared.
	/// </summary>
	public static int CloseWaveSoundRead(CWaveSoundRead* self)
	{
		Module.mmioClose(*(HMMIO__**)((nint)self + 4), 0u);
		return 0;
	}

	/// <summary>
	/// Zeros the first four ints of the object; any fields after byte 16 are left as they were.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public static CApp* ConstructApp(CApp* self)
	{
		*((int*)self) = 0;
		*((int*)self + 1) = 0;
		*((int*)self + 2) = 0;
		*((int*)self + 3) = 0;
		return self;
	}

	/// <summary>
	/// A width or height of 0 becomes -1, which the uint cast turns into uint.MaxValue, the D3DX
	/// default value, so the size is taken from the image file. Color is passed as the colour key,
	/// and the texture is created on the global lpD3DDevice, which must exist first. The HRESULT is
	/// discarded.
	/// </summary>
	public static void LoadText(IDirect3DTexture9** lpTex, sbyte* fname, int W, int H, uint Color)
	{
		if (W == 0)
		{
			W = -1;
		}
		if (H == 0)
		{
			H = -1;
		}
		Module.D3DXCreateTextureFromFileExA(lpD3DDevice, fname, (uint)W, (uint)H, 1u, 0u, 0, 1, 1u, uint.MaxValue, Color, null, null, lpTex);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static _D3DXMATRIXA16* ConstructMatrixA16(_D3DXMATRIXA16* matrix)
	{
		Module.ConstructMatrix((D3DXMATRIX*)matrix);
		return matrix;
	}

	/// <summary>
	/// Over-allocates by 16 bytes and moves forward to the next 16-byte boundary, storing the shift
	/// in the byte just before the returned address. The shift is always 1 to 16, so that byte
	/// always exists: a malloc result ending in 0x8 moves by 8, and one already aligned moves by a
	/// full 16. A failed allocation returns null.
	/// </summary>
	public static void* AlignedNew(uint size)
	{
		byte* ptr = (byte*)Module.@new(size + 16u);
		if (ptr != null)
		{
			byte offset = (byte)(16 - ((nint)ptr & 15));
			ptr += offset;
			*(ptr - 1) = offset;
		}
		return ptr;
	}

	/// <summary>
	/// Reads the shift stored by AlignedNew just before the pointer and steps back to the original
	/// malloc address before freeing; only pointers from AlignedNew may be passed in, and null is
	/// ignored.
	/// </summary>
	public static void AlignedDelete(void* memory)
	{
		if (memory != null)
		{
			byte* ptr = (byte*)memory;
			ptr -= *(ptr - 1);
			Module.delete(ptr);
		}
	}

	/// <summary>
	/// Copies 64 bytes, the sixteen floats of a 4x4 matrix, so the source and destination must not
	/// overlap.
	/// </summary>
	public static _D3DXMATRIXA16* AssignMatrixA16(_D3DXMATRIXA16* matrix, D3DXMATRIX* other)
	{
		Module.memcpy(matrix, other, 64u);
		return matrix;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static ID3DXAllocateHierarchy* ConstructAllocateHierarchy(ID3DXAllocateHierarchy* self)
	{
		return self;
	}

	/// <summary>
	/// Duplicates a zero-terminated string into malloc memory that the caller later frees with
	/// delete. A null name stores null and still returns 0; if allocation fails, E_OUTOFMEMORY is
	/// returned and *pNewName is left null.
	/// </summary>
	public static int AllocateName(sbyte* Name, sbyte** pNewName)
	{
		if (Name != null)
		{
			uint length = Module.strlen(Name) + 1u;
			*pNewName = (sbyte*)Module.@new(length);
			if (*pNewName == null)
			{
				return -2147024882;
			}
			Module.memcpy(*pNewName, Name, length);
		}
		else
		{
			*pNewName = null;
		}
		return 0;
	}

	/// <summary>
	/// Constructs the base frame part first and then the aligned matrix at byte 80; both calls
	/// write nothing to memory.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public static D3DXFRAME_DERIVED* ConstructFrameDerived(D3DXFRAME_DERIVED* frame)
	{
		Module.ConstructFrame((_D3DXFRAME*)frame);
		Module.ConstructMatrixA16((_D3DXMATRIXA16*)((nint)frame + 80));
		return frame;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static _D3DXFRAME* ConstructFrame(_D3DXFRAME* frame)
	{
		Module.ConstructMatrix((D3DXMATRIX*)((nint)frame + 4));
		return frame;
	}

	public static int DestroyFrame(UserAllocateHierarchy* self, _D3DXFRAME* pFrameToFree)
	{
		if (*((int*)pFrameToFree) != 0)
		{
			Module.delete(*(sbyte**)pFrameToFree);
			*((int*)pFrameToFree) = 0;
		}
		if (pFrameToFree != null)
		{
			Module.delete(pFrameToFree);
			pFrameToFree = null;
		}
		return 0;
	}

	/// <summary>
	/// The vector and matrix calls are no-ops. The real initialization zeros the ints at bytes 312,
	/// 316, 320 and 344, the short at 348 and the doubles at 328 and 336; everything else keeps
	/// whatever the allocator left.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public static SkinMesh* ConstructSkinMesh(SkinMesh* self)
	{
		Module.ConstructMatrix((D3DXMATRIX*)((nint)self + 352));
		Module.ConstructVector3((D3DXVECTOR3*)((nint)self + 420));
		Module.ConstructVector3((D3DXVECTOR3*)((nint)self + 432));
		Module.ConstructMatrix((D3DXMATRIX*)((nint)self + 444));
		Module.ConstructVector3((D3DXVECTOR3*)((nint)self + 508));
		Module.ConstructVector3((D3DXVECTOR3*)((nint)self + 520));
		Module.ConstructVector3((D3DXVECTOR3*)((nint)self + 532));
		*((int*)self + 78) = 0;
		*((int*)self + 79) = 0;
		*((int*)self + 80) = 0;
		*(short*)((nint)self + 348) = 0;
		*((double*)self + 41) = 0.0;
		*((double*)self + 42) = 0.0;
		*((int*)self + 86) = 0;
		return self;
	}

	/// <summary>
	/// All teardown happens in ReleaseSkinMesh; DeleteSkinMesh calls this before deciding whether
	/// to free the object.
	/// </summary>
	public static void DestroySkinMesh(SkinMesh* self)
	{
		Module.ReleaseSkinMesh(self);
	}

	/// <summary>
	/// Walks the frame tree depth-first from pFrame: the frame's mesh container pointer at offset
	/// 68 first, then the sibling at 72, then the child at 76. The first negative HRESULT is
	/// returned immediately and the rest of the tree is not visited. Siblings are reached by
	/// recursion, so a long sibling chain deepens the stack as much as a deep hierarchy does.
	/// </summary>
	public static int SetupBoneMatrixPointers(SkinMesh* self, _D3DXFRAME* pFrame)
	{
		_D3DXMESHCONTAINER* meshContainer = *(_D3DXMESHCONTAINER**)((nint)pFrame + 68);
		if (meshContainer != null)
		{
			int hr = Module.SetupBoneMatrixPointersOnMesh(self, meshContainer);
			if (hr < 0)
			{
				return hr;
			}
		}
		_D3DXFRAME* sibling = *(_D3DXFRAME**)((nint)pFrame + 72);
		if (sibling != null)
		{
			int hr = Module.SetupBoneMatrixPointers(self, sibling);
			if (hr < 0)
			{
				return hr;
			}
		}
		_D3DXFRAME* child = *(_D3DXFRAME**)((nint)pFrame + 76);
		if (child != null)
		{
			int hr = Module.SetupBoneMatrixPointers(self, child);
			if (hr < 0)
			{
				return hr;
			}
		}
		return 0;
	}

	/// <summary>
	/// Draws every container in the frame's linked list, following the next pointer at offset 32
	/// and passing the owning frame each time. Siblings are then drawn before children, each by
	/// recursion, so a whole tree is drawn from its root frame.
	/// </summary>
	public static void DrawFrame(SkinMesh* self, _D3DXFRAME* pFrame)
	{
		_D3DXMESHCONTAINER* meshContainer = *(_D3DXMESHCONTAINER**)((nint)pFrame + 68);
		while (meshContainer != null)
		{
			Module.DrawMeshContainer(self, meshContainer, pFrame);
			meshContainer = *(_D3DXMESHCONTAINER**)((nint)meshContainer + 32);
		}
		_D3DXFRAME* sibling = *(_D3DXFRAME**)((nint)pFrame + 72);
		if (sibling != null)
		{
			Module.DrawFrame(self, sibling);
		}
		_D3DXFRAME* child = *(_D3DXFRAME**)((nint)pFrame + 76);
		if (child != null)
		{
			Module.DrawFrame(self, child);
		}
	}

	/// <summary>
	/// The sound at byte 184 is updated on every call, before the state int at byte 12 picks the
	/// step. In state 2 the int at byte 76 rises by 5 per call, so from 0 it passes 255 on the 52nd
	/// call; it is then set to 10, the int at byte 124 to 255, and the state to 3. State 4 runs the
	/// same count but ends by writing NextScene into the int at byte 8. Other state values do
	/// nothing beyond the sound update.
	/// </summary>
	public static void UpdateStarting(Starting* self)
	{
		Module.UpdateSound((CSound*)((nint)self + 184));
		switch (*((int*)self + 3))
		{
		case 0:
			Module.UpdateLogoFadeIn(self);
			break;
		case 1:
			Module.UpdateLogoHold(self);
			break;
		case 2:
			*((int*)self + 19) = *((int*)self + 19) + 5;
			if (*((int*)self + 19) > 255)
			{
				*((int*)self + 19) = 10;
				*((int*)self + 31) = 255;
				*((int*)self + 3) = 3;
			}
			break;
		case 3:
			Module.UpdateTitle(self);
			break;
		case 4:
			*((int*)self + 19) = *((int*)self + 19) + 5;
			if (*((int*)self + 19) > 255)
			{
				*((int*)self + 19) = 255;
				*((int*)self + 2) = Module.NextScene;
			}
			break;
		}
	}

	/// <summary>
	/// Uses the same state int as UpdateStarting: states 1 and 2 both draw the logo, states 3 and 4
	/// both draw the title, and values outside 0 to 4 draw nothing.
	/// </summary>
	public static void DrawStarting(Starting* self)
	{
		switch (*((int*)self + 3))
		{
		case 0:
			Module.DrawLogoFadeIn(self);
			break;
		case 1:
			Module.DrawLogo(self);
			break;
		case 2:
			Module.DrawLogo(self);
			break;
		case 3:
			Module.DrawTitle(self);
			break;
		case 4:
			Module.DrawTitle(self);
			break;
		}
	}
}
