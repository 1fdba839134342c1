using System.Runtime.InteropServices;

/// <summary>
/// The skinned mesh's frame hierarchy: bone matrix pointers, drawing, and freeing through the
/// program's allocator.
/// </summary>
internal unsafe partial class Module
{
	[UnmanagedFunctionPointer(CallingConvention.StdCall)]
	private delegate int DestroyFrameMethod(UserAllocateHierarchy* self, _D3DXFRAME* pFrameToFree);

	[UnmanagedFunctionPointer(CallingConvention.StdCall)]
	private delegate int DestroyMeshContainerMethod(UserAllocateHierarchy* self, _D3DXMESHCONTAINER* pMeshContainerBase);

	private static readonly DestroyFrameMethod destroyFrame = DestroyFrame;

	private static readonly DestroyMeshContainerMethod destroyMeshContainer = DestroyMeshContainer;

	/// <summary>
	/// ID3DXAllocateHierarchy's slots: CreateFrame and CreateMeshContainer belong to the loader,
	/// DestroyFrame and DestroyMeshContainer are slots 2 and 3.
	/// </summary>
	private static readonly int* userAllocateHierarchyVtable = Module.MakeUserAllocateHierarchyVtable();

	private static int* MakeUserAllocateHierarchyVtable()
	{
		int* vtable = (int*)Marshal.AllocHGlobal(16);
		vtable[0] = 0;
		vtable[1] = 0;
		vtable[2] = (int)Marshal.GetFunctionPointerForDelegate(destroyFrame);
		vtable[3] = (int)Marshal.GetFunctionPointerForDelegate(destroyMeshContainer);
		return vtable;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static UserAllocateHierarchy* ConstructUserAllocateHierarchy(UserAllocateHierarchy* self)
	{
		Module.ConstructAllocateHierarchy((ID3DXAllocateHierarchy*)self);
		*(int**)self = Module.userAllocateHierarchyVtable;
		return self;
	}

	/// <summary>
	/// Frees a mesh container's name, materials, adjacency and bone matrix pointers, releases its
	/// mesh and skin info, then frees the container.
	/// </summary>
	public static int DestroyMeshContainer(UserAllocateHierarchy* self, _D3DXMESHCONTAINER* pMeshContainerBase)
	{
		Module.delete(*(sbyte**)pMeshContainerBase);
		Module.DeleteArray(*(void**)((nint)pMeshContainerBase + 12));
		Module.DeleteArray(*(void**)((nint)pMeshContainerBase + 24));
		Module.DeleteArray(*(void**)((nint)pMeshContainerBase + 36));
		Module.Release(*(IUnknown**)((nint)pMeshContainerBase + 8));
		Module.Release(*(IUnknown**)((nint)pMeshContainerBase + 28));
		Module.delete(pMeshContainerBase);
		return 0;
	}

	/// <summary>
	/// IUnknown::Release (slot 2) of an object that may be null.
	/// </summary>
	public static void Release(IUnknown* unknown)
	{
		if (unknown != null)
		{
			((delegate* unmanaged[Stdcall]<IUnknown*, uint>)(*(int*)(*(int*)unknown + 8)))(unknown);
		}
	}

	/// <summary>
	/// Frees the mesh's frame hierarchy (at 312) through the program's allocator and releases its
	/// animation controller (at 316). Both fields are cleared, so a mesh that never had them is
	/// destroyed without harm.
	/// </summary>
	public static void ReleaseSkinMesh(SkinMesh* self)
	{
		if (*((int*)self + 78) != 0)
		{
			UserAllocateHierarchy alloc;
			Module.ConstructUserAllocateHierarchy(&alloc);
			Module.D3DXFrameDestroy(*(_D3DXFRAME**)((nint)self + 312), (ID3DXAllocateHierarchy*)(&alloc));
			*((int*)self + 78) = 0;
		}
		Module.Release(*(IUnknown**)((nint)self + 316));
		*((int*)self + 79) = 0;
	}

	/// <summary>
	/// For a container with skin info, points bone i's matrix pointer at the combined matrix (80)
	/// of the frame that bears bone i's name under the root frame. A bone without such a frame
	/// gives E_FAIL; a container without skin info is left as it is.
	/// </summary>
	public static int SetupBoneMatrixPointersOnMesh(SkinMesh* self, _D3DXMESHCONTAINER* pMeshContainerBase)
	{
		void* skinInfo = *(void**)((nint)pMeshContainerBase + 28);
		if (skinInfo == null)
		{
			return 0;
		}
		// ID3DXSkinInfo: GetNumBones is slot 9, GetBoneName slot 15.
		uint numBones = ((delegate* unmanaged[Stdcall]<void*, uint>)(*(int*)(*(int*)skinInfo + 36)))(skinInfo);
		D3DXMATRIX** boneMatrixPtrs = (D3DXMATRIX**)Module.NewArray(numBones * 4u);
		*(D3DXMATRIX***)((nint)pMeshContainerBase + 36) = boneMatrixPtrs;
		if (boneMatrixPtrs == null)
		{
			return -2147024882;
		}
		for (uint i = 0u; i < numBones; i++)
		{
			sbyte* boneName = ((delegate* unmanaged[Stdcall]<void*, uint, sbyte*>)(*(int*)(*(int*)skinInfo + 60)))(skinInfo, i);
			_D3DXFRAME* frame = Module.D3DXFrameFind(*(_D3DXFRAME**)((nint)self + 312), boneName);
			if (frame == null)
			{
				return -2147467259;
			}
			boneMatrixPtrs[i] = (D3DXMATRIX*)((nint)frame + 80);
		}
		return 0;
	}

	/// <summary>
	/// Sets the world transform, the frame's combined matrix, or for a skinned container world
	/// matrix i as bone i's offset matrix times the matrix its pointer names; then sets each
	/// material and draws that subset of the mesh.
	/// </summary>
	public static partial void DrawMeshContainer(SkinMesh* p0, _D3DXMESHCONTAINER* p1, _D3DXFRAME* p2)
	{
		IDirect3DDevice9* device = Module.lpD3DDevice;
		void* skinInfo = *(void**)((nint)p1 + 28);
		// IDirect3DDevice9: SetTransform is slot 44, SetMaterial slot 49; D3DTS_WORLDMATRIX(i) is 256 + i.
		if (skinInfo != null)
		{
			uint numBones = ((delegate* unmanaged[Stdcall]<void*, uint>)(*(int*)(*(int*)skinInfo + 36)))(skinInfo);
			D3DXMATRIX** boneMatrixPtrs = *(D3DXMATRIX***)((nint)p1 + 36);
			for (uint i = 0u; i < numBones; i++)
			{
				D3DXMATRIX matrix;
				// GetBoneOffsetMatrix is slot 17.
				D3DXMATRIX* offset = ((delegate* unmanaged[Stdcall]<void*, uint, D3DXMATRIX*>)(*(int*)(*(int*)skinInfo + 68)))(skinInfo, i);
				Module.D3DXMatrixMultiply(&matrix, offset, boneMatrixPtrs[i]);
				((delegate* unmanaged[Stdcall]<IDirect3DDevice9*, uint, D3DXMATRIX*, int>)(*(int*)(*(int*)device + 176)))(device, 256u + i, &matrix);
			}
		}
		else
		{
			((delegate* unmanaged[Stdcall]<IDirect3DDevice9*, uint, D3DXMATRIX*, int>)(*(int*)(*(int*)device + 176)))(device, 256u, (D3DXMATRIX*)((nint)p2 + 80));
		}
		// Each D3DXMATERIAL is 72 bytes, the D3DMATERIAL9 first; ID3DXBaseMesh::DrawSubset is slot 3.
		ID3DXMesh* mesh = *(ID3DXMesh**)((nint)p1 + 8);
		for (uint i = 0u; i < *(uint*)((nint)p1 + 20); i++)
		{
			((delegate* unmanaged[Stdcall]<IDirect3DDevice9*, void*, int>)(*(int*)(*(int*)device + 196)))(device, (void*)(*(int*)((nint)p1 + 12) + (int)i * 72));
			((delegate* unmanaged[Stdcall]<ID3DXMesh*, uint, int>)(*(int*)(*(int*)mesh + 12)))(mesh, i);
		}
	}
}
