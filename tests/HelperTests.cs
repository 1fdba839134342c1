/*
 * Checks the small math, colour and memory helpers with hand-worked values. The assembly attribute
 * below makes every test class run one at a time, since they share Module's static state such as
 * the message queue, the pressed-key set, the MCI wave table and the device.
 */
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public unsafe class HelperTests
{
	[Fact]
	public void ColorToArgbClampsAndRounds()
	{
		D3DXCOLOR color;
		Module.ConstructColor(&color, 0.5f, 1.5f, -0.2f, 1f);
		// 0.5 × 255 = 127.5 rounds to 0x80, 1.5 clamps to 0xff and −0.2 to 0, packed as alpha,
		// red, green, blue.
		Assert.Equal(0xff80ff00u, Module.ColorToArgb(&color));
		Module.ConstructColor(&color, 0.001f, 0.998f, 0f, 0.5f);
		// 0.001 × 255 rounds to 0, 0.998 × 255 = 254.49 rounds to 0xfe, and alpha 0.5 gives 0x80.
		Assert.Equal(0x8000fe00u, Module.ColorToArgb(&color));
	}

	[Fact]
	public void VectorAndMatrixHelpers()
	{
		D3DXMATRIX matrix;
		// Bytes of 7 come first so identity must write all 16 floats; the diagonal of the 4 × 4 is
		// at indices 0, 5, 10 and 15.
		Module.memset(&matrix, 7, 64u);
		Module.D3DXMatrixIdentity(&matrix);
		for (int i = 0; i < 16; i++)
		{
			Assert.Equal(i % 5 == 0 ? 1f : 0f, ((float*)&matrix)[i]);
		}
		D3DXVECTOR3 a, b, result;
		Module.ConstructVector3(&a, 3f, 4f, 0f);
		Module.ConstructVector3(&b, 1f, 2f, 3f);
		Assert.Equal(5f, Module.D3DXVec3Length(&a));
		Assert.Equal(11f, Module.D3DXVec3Dot(&a, &b));
		// a + (b − a) × 0.25 = (3 − 0.5, 4 − 0.5, 0.75).
		Module.D3DXVec3Lerp(&result, &a, &b, 0.25f);
		Assert.Equal((2.5f, 3.5f, 0.75f), (result.x, result.y, result.z));
		// The output pointer sits between the two operands.
		Module.AddVector3(&a, &result, &b);
		Assert.Equal((4f, 6f, 3f), (result.x, result.y, result.z));
		Module.SubtractVector3(&a, &result, &b);
		Assert.Equal((2f, 2f, -3f), (result.x, result.y, result.z));
		Module.ScaleVector3(&b, &result, 2f);
		Assert.Equal((2f, 4f, 6f), (result.x, result.y, result.z));
		// a + b − b − b leaves a − b, the same (2, 2, −3) as above.
		Module.AddAssignVector3(&a, &b);
		Module.SubtractAssignVector3(&a, &b);
		Module.SubtractAssignVector3(&a, &b);
		Assert.Equal((2f, 2f, -3f), (a.x, a.y, a.z));
		// y first, then x.
		Assert.Equal(1.5707964f, Module.atan2(1f, 0f), 5);
		Assert.Equal(0f, Module.atan2(0f, 1f), 5);
	}

	[Fact]
	public void AlignedNewKeepsItsShiftForDelete()
	{
		for (uint size = 1u; size < 40u; size += 7u)
		{
			// Sizes 1, 8, 15, 22, 29 and 36: each block is 16-byte aligned, and the byte before it
			// keeps a shift from 1 to 16.
			byte* block = (byte*)Module.AlignedNew(size);
			Assert.Equal(0, (int)((nint)block & 15));
			Assert.InRange(*(block - 1), 1, 16);
			Module.AlignedDelete(block);
		}
		Module.AlignedDelete(null);
	}

	[Fact]
	public void AllocateNameCopiesWithItsZero()
	{
		sbyte* copy;
		fixed (byte* name = Module.Ansi("Bone01"))
		{
			Assert.Equal(0, Module.AllocateName((sbyte*)name, &copy));
		}
		Assert.Equal("Bone01", new string(copy));
		Assert.Equal(0, copy[6]);
		Module.delete(copy);
		// A null name succeeds too and gives a null copy.
		Assert.Equal(0, Module.AllocateName(null, &copy));
		Assert.True(copy == null);
	}
}
