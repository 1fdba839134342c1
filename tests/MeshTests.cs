/*
 * Tests of the skinned-mesh code built on a small frame hierarchy with one skinned and one plain
 * mesh container. xUnit builds a fresh instance for each test, so each test gets its own mesh,
 * frames and stub objects. The tests cover bone matrix setup, world matrices and drawn subsets,
 * and the releases that destroying the mesh performs. Drawing and destroying both call
 * SetupBoneMatrixPointers first, because the bone arrays the draw reads are only filled by it.
 */
using Xunit;

public unsafe class MeshTests
{
	private readonly SkinMesh* mesh = Module.ConstructSkinMesh((SkinMesh*)Module.@new(544u));
	private readonly _D3DXFRAME* root, arm, leg;
	private readonly _D3DXMESHCONTAINER* skinned, plain;
	private readonly ID3DXMesh* body = Module.NewStubMesh("body"), sword = Module.NewStubMesh("sword");
	private readonly void* skinInfo;

	// root, with "leg" as its sibling and "arm" as its child; root holds a skinned container whose
	// bones are arm and leg, and arm a plain one. Each frame's combined matrix moves by its x.
	public MeshTests()
	{
		TitleTests.MakeDevice();
		Module.memset(mesh, 0, 544u);
		root = Frame("root", 1f);
		arm = Frame("arm", 2f);
		leg = Frame("leg", 3f);
		*(_D3DXFRAME**)((nint)root + 72) = leg;
		*(_D3DXFRAME**)((nint)root + 76) = arm;
		*(_D3DXFRAME**)((nint)mesh + 312) = root;
		// The bone offset matrices start as identity; element 0 of the first and element 13 (row
		// 3, the y translation) of the second are then set, and the draw test's expected world
		// matrices come from these.
		D3DXMATRIX* offsets = stackalloc D3DXMATRIX[2];
		Module.D3DXMatrixIdentity(offsets);
		Module.D3DXMatrixIdentity(offsets + 1);
		((float*)offsets)[0] = 2f;
		((float*)(offsets + 1))[13] = 5f;
		skinInfo = Module.NewStubSkinInfo(new[] { "arm", "leg" }, offsets);
		skinned = Container(root, body, skinInfo, 2u);
		plain = Container(arm, sword, null, 1u);
	}

	private static _D3DXFRAME* Frame(string name, float x)
	{
		_D3DXFRAME* frame = (_D3DXFRAME*)Module.@new(144u);
		Module.memset(frame, 0, 144u);
		Module.ConstructFrameDerived((D3DXFRAME_DERIVED*)frame);
		fixed (byte* text = Module.Ansi(name))
		{
			Module.AllocateName((sbyte*)text, (sbyte**)frame);
		}
		Module.D3DXMatrixIdentity((D3DXMATRIX*)((nint)frame + 80));
		*(float*)((nint)frame + 80 + 48) = x;
		return frame;
	}

	// A container with materials whose diffuse red is 0.5 for the first, 1 for the next.
	private static _D3DXMESHCONTAINER* Container(_D3DXFRAME* frame, ID3DXMesh* mesh, void* skinInfo, uint materials)
	{
		_D3DXMESHCONTAINER* container = (_D3DXMESHCONTAINER*)Module.@new((uint)sizeof(D3DXMESHCONTAINER_DERIVED));
		Module.memset(container, 0, (uint)sizeof(D3DXMESHCONTAINER_DERIVED));
		*(ID3DXMesh**)((nint)container + 8) = mesh;
		float* material = (float*)Module.NewArray(materials * 72u);
		Module.memset(material, 0, materials * 72u);
		for (uint i = 0u; i < materials; i++)
		{
			// The first material gets red 0.5 and the second red 1, with element 3 (alpha) at 1,
			// which the draw test expects as colours ff800000 and ffff0000.
			material[i * 18] = 0.5f + i * 0.5f;
			material[i * 18 + 3] = 1f;
		}
		*(float**)((nint)container + 12) = material;
		*(uint*)((nint)container + 20) = materials;
		*(void**)((nint)container + 28) = skinInfo;
		*(_D3DXMESHCONTAINER**)((nint)frame + 68) = container;
		return container;
	}

	private static D3DXMATRIX** Bones(_D3DXMESHCONTAINER* container)
	{
		return *(D3DXMATRIX***)((nint)container + 36);
	}

	[Fact]
	public void BonesPointAtTheirFramesCombinedMatrices()
	{
		// Bones are matched to frames by name, and a container without skin info gets no bone
		// array.
		Assert.Equal(0, Module.SetupBoneMatrixPointers(mesh, root));
		Assert.True(Bones(skinned)[0] == (D3DXMATRIX*)((nint)arm + 80));
		Assert.True(Bones(skinned)[1] == (D3DXMATRIX*)((nint)leg + 80));
		Assert.True(Bones(plain) == null);
		// Without a frame named "leg" the setup fails.
		*(byte*)(*(sbyte**)leg) = (byte)'x';
		Assert.True(Module.SetupBoneMatrixPointers(mesh, root) < 0);
	}

	[Fact]
	public void DrawSetsEachWorldMatrixAndDrawsEverySubset()
	{
		Module.SetupBoneMatrixPointers(mesh, root);
		Module.DrawMeshContainer(mesh, skinned, root);
		// Bone 0: offset scaling x by 2 times arm's move by 2; bone 1: offset moving y by 5 times leg's.
		float[] world0 = Module.deviceTransforms[256u], world1 = Module.deviceTransforms[257u];
		// Worked for bone 1: leg's identity-scaled combined matrix moves x by 3, and the offset
		// adds a y move of 5, so world1 is scale 1 with translation (3, 5).
		Assert.Equal((2f, 1f, 2f, 0f), (world0[0], world0[5], world0[12], world0[13]));
		Assert.Equal((1f, 3f, 5f), (world1[0], world1[12], world1[13]));
		Module.sceneDrawn.Clear();
		Module.DrawFrame(mesh, root);
		Assert.Equal(new[] { "mesh body subset 0 ff800000", "mesh body subset 1 ffff0000", "mesh sword subset 0 ff800000" }, Module.sceneDrawn);
		// The sword container is drawn last, so world matrix 256 ends as arm's combined matrix:
		// scale 1 and x move 2.
		Assert.Equal((1f, 2f), (Module.deviceTransforms[256u][0], Module.deviceTransforms[256u][12]));
	}

	[Fact]
	public void DestroyFreesTheHierarchyAndReleasesWhatItHolds()
	{
		ID3DXAnimationController* controller = Module.NewStubAnimationController();
		*(ID3DXAnimationController**)((nint)mesh + 316) = controller;
		Module.SetupBoneMatrixPointers(mesh, root);
		foreach (void* unknown in new[] { (void*)body, sword, skinInfo, controller })
		{
			// Slot 1 of the COM vtable is AddRef, which returns the new count; a result of 2 means
			// each object held exactly one reference before.
			Assert.Equal(2, ((delegate* unmanaged[Stdcall]<void*, int>)(*(int*)(*(int*)unknown + 4)))(unknown));
		}
		Module.DestroySkinMesh(mesh);
		Assert.Equal((0, 0), (*(int*)((nint)mesh + 312), *(int*)((nint)mesh + 316)));
		// Each was released once by the destroy, so one more release is the last.
		foreach (void* unknown in new[] { (void*)body, sword, skinInfo, controller })
		{
			Assert.Equal(0, ((delegate* unmanaged[Stdcall]<void*, int>)(*(int*)(*(int*)unknown + 8)))(unknown));
		}
		// This second destroy, on a mesh already cleared, and the delete of a never-filled mesh
		// pass as long as they return.
		Module.DestroySkinMesh(mesh);
		SkinMesh* empty = Module.ConstructSkinMesh((SkinMesh*)Module.@new(544u));
		Module.DeleteSkinMesh(empty, 1u);
	}
}
