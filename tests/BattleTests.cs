/*
 * Checks area attacks and the effect list against raw memory. Each test gets a fresh battle block,
 * three 92-byte fighter records and an attack record. The constructor and Set fill them at fixed
 * byte offsets, then one Module call runs and Get, Mesh and pointer casts read the results back.
 * Fighters lie back to back, so fighter i's field at offset o is at data + i × 92 + o.
 */
using Xunit;

public unsafe class BattleTests
{
	private readonly Battle* battle = (Battle*)Module.@new(4004u);
	private readonly CHARDATA_2* data = (CHARDATA_2*)Module.@new(3u * 92u);
	private readonly ATK* atk = (ATK*)Module.@new(1252u);

	// Three fighters, each with its own mesh; the actor is fighter 0.
	public BattleTests()
	{
		Module.memset(battle, 0, 4004u);
		Module.memset(data, 0, 3u * 92u);
		Module.memset(atk, 0, 1252u);
		*(int*)((nint)battle + 3740) = 3;
		for (int i = 0; i < 3; i++)
		{
			// Each fighter record points, at offset 12, to its own constructed mesh, which Mesh
			// reads back for the hit checks.
			SkinMesh* mesh = Module.ConstructSkinMesh((SkinMesh*)Module.@new(544u));
			*(int*)((nint)data + i * 92 + 12) = (int)mesh;
			// All three start with 50 at offset 56 and 80 at 58; the heal test shows 58 acting as
			// the cap for 56.
			Set(i, 56, 50);
			Set(i, 58, 80);
		}
		// Only the actor gets 12 at 60, 40 at 64 and 30 at 68; the short at atk 1232 comes off 60,
		// so 12 − 5 = 7 after the first attack.
		Set(0, 60, 12);
		Set(0, 64, 40);
		Set(0, 68, 30);
		*(float*)((nint)atk + 1228) = 1.5f;
		*(short*)((nint)atk + 1232) = 5;
	}

	private void Set(int fighter, int offset, short value)
	{
		*(short*)((nint)data + fighter * 92 + offset) = value;
	}

	private short Get(int fighter, int offset)
	{
		return *(short*)((nint)data + fighter * 92 + offset);
	}

	private SkinMesh* Mesh(int fighter)
	{
		return *(SkinMesh**)((nint)data + fighter * 92 + 12);
	}

	[Fact]
	public void AreaAttackHitsFlaggedFightersAndDefeatsThem()
	{
		// Only fighter 1 carries flag bit 32 at offset 80. Its mesh double at 328 starts at 2.5,
		// so the test can see the hit clear it.
		Set(1, 80, 32);
		Set(1, 66, 10);
		Set(2, 66, 10);
		*(double*)((nint)Mesh(1) + 328) = 2.5;
		Module.ApplyAreaAttack(battle, data, atk, 0);
		// 40 × 1.5 − 10 = 50: fighter 1 falls; fighter 2 has no flag bit 32.
		Assert.Equal((7, 0, 50), (Get(0, 60), Get(1, 56), Get(2, 56)));
		// 3996 sums the damage dealt, here 50, and 4000 counts the fighters defeated, here 1.
		Assert.Equal((50, 1), (*(int*)((nint)battle + 3996), *(short*)((nint)battle + 4000)));
		// The hit fighter's mesh gets 3 at 348 and 2 at 344, and 328 drops to 0; fighter 2's mesh
		// keeps its zeros.
		Assert.Equal((3, 2, 0.0), (*(short*)((nint)Mesh(1) + 348), *(int*)((nint)Mesh(1) + 344), *(double*)((nint)Mesh(1) + 328)));
		Assert.Equal((0, 0), (*(short*)((nint)Mesh(2) + 348), *(int*)((nint)Mesh(2) + 344)));
	}

	[Fact]
	public void AreaAttackKindsSidesAndClamps()
	{
		// Kind 1: 30 × 1.5 − 70 is below 1, so 1; side 1 counts neither damage nor defeat.
		*(short*)((nint)atk + 1250) = 1;
		*(short*)((nint)atk + 1232) = 20;
		// Fighter 2 takes bits 32 and 1, 70 at offset 70 against 45 and only 1 left, so the floor
		// of 1 damage leaves 0.
		Set(2, 80, 32 | 1);
		Set(2, 70, 70);
		Set(2, 56, 1);
		*((byte*)data + 2 * 92 + 20) = 1;
		Module.ApplyAreaAttack(battle, data, atk, 0);
		// With a cost of 20 against the actor's 12, offset 60 is expected at 0.
		Assert.Equal((0, 0), (Get(0, 60), Get(2, 56)));
		Assert.Equal((0, 0), (*(int*)((nint)battle + 3996), *(short*)((nint)battle + 4000)));
		Assert.Equal(3, *(short*)((nint)Mesh(2) + 348));
		// Kind 2 heals 30 × 1.5 = 45, up to the maximum of 80.
		*(short*)((nint)atk + 1250) = 2;
		// Now fighter 0 carries bit 32 too: 50 + 45 = 95 is held at 80, fighter 2 goes 20 + 45 =
		// 65, and unflagged fighter 1 stays at 50.
		Set(0, 80, 32);
		Set(2, 56, 20);
		Module.ApplyAreaAttack(battle, data, atk, 0);
		Assert.Equal((80, 50, 65), (Get(0, 56), Get(1, 56), Get(2, 56)));
	}

	/// <summary>
	/// Gives every AddEffect argument a distinct value so each can be found again in the slot; the
	/// pointer 0x1234 is only compared.
	/// </summary>
	private static void Add(CEffect* effects, uint number)
	{
		D3DXVECTOR2 texSize = new D3DXVECTOR2 { x = 256f, y = 128f }, usePos = new D3DXVECTOR2 { x = 16f, y = 32f }, useSize = new D3DXVECTOR2 { x = 64f, y = 64f };
		D3DXVECTOR3 first = new D3DXVECTOR3 { x = 1f, y = 2f, z = 3f }, second = new D3DXVECTOR3 { x = 4f, y = 5f, z = 6f };
		Module.AddEffect(effects, (IDirect3DTexture9*)0x1234, texSize, usePos, useSize, first, second, number);
	}

	[Fact]
	public void AddEffectTakesTheFirstFreeSlot()
	{
		// The list is 2168 bytes: 30 int used-flags from byte 8, then 30 slots of 68 bytes from
		// byte 128 (128 + 30 × 68 = 2168). Filling it with 0xee first shows which bytes AddEffect
		// writes.
		CEffect* effects = (CEffect*)Module.@new(2168u);
		Module.memset(effects, 0xee, 2168u);
		for (int i = 0; i < 30; i++)
		{
			*((int*)effects + 2 + i) = 0;
		}
		Add(effects, 7u);
		*((int*)effects + 2 + 1) = 1;
		// Slot 1 is marked used by hand, so this second effect must skip it and land in slot 2.
		Add(effects, 9u);
		byte* slot = (byte*)effects + 128 + 2 * 68;
		Assert.Equal((1, 1, 1, 0), (*((int*)effects + 2), *((int*)effects + 3), *((int*)effects + 4), *((int*)effects + 5)));
		// In a slot, the texture is at 0, the number at 28 and a zeroed int at 32, the three sizes
		// fill 4 to 24, and the two vectors fill 44 to 64.
		Assert.Equal((0x1234, 9, 0), (*(int*)slot, *(int*)(slot + 28), *(int*)(slot + 32)));
		Assert.Equal(new[] { 256f, 128f, 16f, 32f, 64f, 64f }, new[] { *(float*)(slot + 4), *(float*)(slot + 8), *(float*)(slot + 12), *(float*)(slot + 16), *(float*)(slot + 20), *(float*)(slot + 24) });
		Assert.Equal(new[] { 1f, 2f, 3f, 4f, 5f, 6f }, new[] { *(float*)(slot + 44), *(float*)(slot + 48), *(float*)(slot + 52), *(float*)(slot + 56), *(float*)(slot + 60), *(float*)(slot + 64) });
		// The first effect, number 7, stays in slot 0.
		Assert.Equal(7, *(int*)((byte*)effects + 128 + 28));
		// A full list is left as it is.
		for (int i = 0; i < 30; i++)
		{
			*((int*)effects + 2 + i) = 1;
		}
		// With all 30 flags set, comparing a byte copy from before and after proves the call wrote
		// nothing.
		byte[] before = WaveTests.Bytes(effects, 2168);
		Add(effects, 11u);
		Assert.Equal(before, WaveTests.Bytes(effects, 2168));
	}
}
