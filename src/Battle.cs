/// <summary>
/// What the battle's area attack and effect list hand on: a defeated fighter's motion, and the
/// effect stored in a free slot.
/// </summary>
internal unsafe partial class Module
{
	/// <summary>
	/// Tells a fighter's mesh (a SkinMesh address) which motion to play next and in which mode:
	/// the motion is the short at 348, the mode the int at 344, and the motion time at 328 starts
	/// again.
	/// </summary>
	public static void SetMotion(int mesh, uint motion, uint mode)
	{
		*(short*)((nint)mesh + 348) = (short)motion;
		*(int*)((nint)mesh + 344) = (int)mode;
		*(double*)((nint)mesh + 328) = 0.0;
	}

	/// <summary>
	/// Marks slot i busy and stores the effect in its EFFECT record; the 30 records of 68 bytes
	/// follow the 30 slot flags. The effect's frame count starts at 0.
	/// </summary>
	public static void SetEffect(CEffect* self, IDirect3DTexture9* lpUseTex, D3DXVECTOR2 dTexSize, D3DXVECTOR2 dUsePos, D3DXVECTOR2 dUseSize, D3DXVECTOR3 First, D3DXVECTOR3 Second, uint i, uint EffectNo)
	{
		*((int*)self + 2 + i) = 1;
		EFFECT* effect = (EFFECT*)((nint)self + 128 + (int)i * 68);
		*(IDirect3DTexture9**)effect = lpUseTex;
		*(D3DXVECTOR2*)((nint)effect + 4) = dTexSize;
		*(D3DXVECTOR2*)((nint)effect + 12) = dUsePos;
		*(D3DXVECTOR2*)((nint)effect + 20) = dUseSize;
		*(uint*)((nint)effect + 28) = EffectNo;
		*(int*)((nint)effect + 32) = 0;
		*(D3DXVECTOR3*)((nint)effect + 44) = First;
		*(D3DXVECTOR3*)((nint)effect + 56) = Second;
	}
}
