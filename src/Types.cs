/*
 * The other files never read these structs through fields; they cast pointers to them and reach
 * each value at a byte offset, so each Size only has to cover the furthest offset used. Locals
 * such as the window class, message and chunk info are declared with these types, so a Size below
 * the furthest offset written would write past the local.
 */
using System.Runtime.InteropServices;

// The game's own records, each sized to hold every offset that the code uses.
[StructLayout(LayoutKind.Sequential, Size = 1252)] internal struct ATK { }
[StructLayout(LayoutKind.Sequential, Size = 76)] internal struct AllInput { }
[StructLayout(LayoutKind.Sequential, Size = 4004)] internal struct Battle { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct CApp { }
/// <summary>
/// The 128-byte head holds the slot flags from 8, then come 30 EFFECT records of 68 bytes: 128 + 30
/// × 68 = 2168.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 2168)] internal struct CEffect { }
[StructLayout(LayoutKind.Sequential, Size = 92)] internal struct CHARDATA_2 { }
/// <summary>
/// Holds the alias as a C string from its start, so the alias with its zero must fit in 32 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 32)] internal struct CSound { }
[StructLayout(LayoutKind.Sequential, Size = 48)] internal struct CWaveSoundRead { }
/// <summary>
/// The last field, the second vector at 56, ends at 56 + 12 = 68.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 68)] internal struct EFFECT { }
[StructLayout(LayoutKind.Sequential, Size = 32)] internal struct EfectPoint { }
[StructLayout(LayoutKind.Sequential, Size = 544)] internal struct SkinMesh { }
/// <summary>
/// Main allocates and zeroes exactly 216 bytes; the sound at 184 takes the last 32: 184 + 32 = 216.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 216)] internal struct Starting { }
[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct TLVERTEX { }
[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct TLVERTEX_EF { }
/// <summary>
/// Only the vtable pointer, which ConstructUserAllocateHierarchy overwrites, so ReleaseSkinMesh can
/// keep one on its stack.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct UserAllocateHierarchy { }
/// <summary>
/// A frame of 80 bytes, then the 64-byte combined matrix read at 80: 80 + 64 = 144.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 144)] internal struct D3DXFRAME_DERIVED { }
// A D3DX mesh container followed by its bone matrix pointer array (36), which
// SetupBoneMatrixPointersOnMesh fills.
[StructLayout(LayoutKind.Sequential, Size = 40)] internal struct D3DXMESHCONTAINER_DERIVED { }

// Windows, C runtime and D3DX types at their 32-bit sizes.
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct D3DXCOLOR { }
[StructLayout(LayoutKind.Sequential, Size = 2)] internal struct D3DXFLOAT16 { }
/// <summary>
/// Sixteen floats row by row; D3DXMatrixMultiply indexes row * 4 + column.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 64)] internal struct D3DXMATRIX { }
/// <summary>
/// Eight bytes, which is why EFFECT's vectors sit 8 apart at 4, 12 and 20.
/// </summary>
internal struct D3DXVECTOR2 { public float x, y; }
internal struct D3DXVECTOR3 { public float x, y, z; }
[StructLayout(LayoutKind.Sequential, Size = 64)] internal struct _D3DXMATRIXA16 { }
[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct _D3DVIEWPORT9 { }
/// <summary>
/// Name at 0, mesh container at 68, sibling at 72, first child at 76.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 80)] internal struct _D3DXFRAME { }
[StructLayout(LayoutKind.Sequential, Size = 28)] internal struct _D3DXIMAGE_INFO { }
[StructLayout(LayoutKind.Sequential, Size = 36)] internal struct _D3DXMESHCONTAINER { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct _GUID { }
/// <summary>
/// Chunk id at 0, size at 4, which WaveReadFile lowers as it reads, and form type at 8.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20)] internal struct _MMCKINFO { }
[StructLayout(LayoutKind.Sequential, Size = 72)] internal struct _MMIOINFO { }
[StructLayout(LayoutKind.Sequential, Size = 32)] internal struct _iobuf { }
/// <summary>
/// The 16 PCM bytes, then cbSize at 16; ReadMMIO allocates 18 + cbSize bytes, so extra bytes start
/// at 18.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 18)] internal struct tWAVEFORMATEX { }
/// <summary>
/// Main reads the message at 4 and, for WM_QUIT, the exit code at 8.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 28)] internal struct tagMSG { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct tagPALETTEENTRY { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct tagPOINT { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct tagRECT { }
/// <summary>
/// Main zeroes all 40 bytes, then sets only the procedure at 4 and the class name at 36.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 40)] internal struct tagWNDCLASSA { }

// Handles, and COM objects, which hold their vtable pointer first.
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct HDC__ { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct HICON__ { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct HINSTANCE__ { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct HMENU__ { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct HMMIO__ { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct HWND__ { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ID3DXAllocateHierarchy { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ID3DXAnimationController { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ID3DXBaseMesh { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ID3DXBuffer { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ID3DXFont { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ID3DXLoadUserData { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ID3DXMesh { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ID3DXSprite { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct IDirect3D9 { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct IDirect3DDevice9 { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct IDirect3DTexture9 { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct IDirectSound8 { }
/// <summary>
/// Each call reads the vtable from the first word, then slot n at 4 × n bytes, as Release reads
/// slot 2 at 8.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct IUnknown { }
