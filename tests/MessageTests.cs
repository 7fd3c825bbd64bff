/*
 * Round-trips values through a byte buffer. Each test sizes the buffer as the sum of memorySize
 * for everything it packs and pins it. It then hands pack and unpackWithConverter the address of a
 * cursor, which each call moves past the bytes it handled. Before unpacking, the cursor must be
 * reset to the start, and values must be read back in the same order and types they were packed
 * in.
 */
using Xunit;

public unsafe class MessageTests
{
	[Fact]
	public void ScalarsFillTheirSizeAndUnpack()
	{
		byte[] buffer = new byte[Module1.memorySize(2.5) + Module1.memorySize(1.5f) + Module1.memorySize(-7)
			+ Module1.memorySize(true) + Module1.memorySize("wheat")];
		double d = 0;
		float f = 0;
		int i = 0;
		bool b = false;
		string s = null;
		fixed (byte* start = buffer)
		{
			sbyte* cursor = (sbyte*)start;
			sbyte* message = (sbyte*)&cursor;
			Module1.pack(message, 2.5);
			Module1.pack(message, 1.5f);
			Module1.pack(message, -7);
			Module1.pack(message, true);
			Module1.pack(message, "wheat");
			// The cursor ending exactly at the buffer's end shows that memorySize and pack agree
			// for every scalar, the string included.
			Assert.Equal(buffer.Length, cursor - (sbyte*)start);
			cursor = (sbyte*)start;
			Module1.unpackWithConverter(message, ref d);
			Module1.unpackWithConverter(message, ref f);
			Module1.unpackWithConverter(message, ref i);
			Module1.unpackWithConverter(message, ref b);
			Module1.unpackWithConverter(message, ref s);
		}
		Assert.Equal((2.5, 1.5f, -7, true, "wheat"), (d, f, i, b, s));
	}

	[Fact]
	public void NumericArraysUnpackWithTheirCounts()
	{
		int[] ints = { 1, -2, 3 };
		float[] floats = { 0.25f };
		double[] doubles = { 1e300, -4.5 };
		byte[] buffer = new byte[Module1.memorySize(ints) + Module1.memorySize(floats) + Module1.memorySize(doubles)];
		int[] intsBack = new int[3];
		float[] floatsBack = new float[1];
		double[] doublesBack = new double[2];
		int intCount, floatCount, doubleCount, emptyLength;
		fixed (byte* start = buffer)
		fixed (int* intData = intsBack)
		fixed (float* floatData = floatsBack)
		fixed (double* doubleData = doublesBack)
		{
			sbyte* cursor = (sbyte*)start;
			sbyte* message = (sbyte*)&cursor;
			Module1.pack(message, ints);
			Module1.pack(message, floats);
			Module1.pack(message, doubles);
			Assert.Equal(buffer.Length, cursor - (sbyte*)start);
			cursor = (sbyte*)start;
			// Array unpacking writes into the caller's pinned arrays, which must already be long
			// enough, and stores the item count through the last pointer.
			Module1.unpackWithConverter(message, intData, &intCount);
			Module1.unpackWithConverter(message, floatData, &floatCount);
			Module1.unpackWithConverter(message, doubleData, &doubleCount);
			// Packing an empty double array still moves the cursor 4 bytes, the same as its
			// memorySize.
			cursor = (sbyte*)start;
			Module1.pack(message, new double[0]);
			emptyLength = (int)(cursor - (sbyte*)start);
		}
		Assert.Equal((3, 1, 2), (intCount, floatCount, doubleCount));
		Assert.Equal(ints, intsBack);
		Assert.Equal(floats, floatsBack);
		Assert.Equal(doubles, doublesBack);
		Assert.Equal(4u, Module1.memorySize(new double[0]));
		Assert.Equal(4, emptyLength);
	}

	[Fact]
	public void StringArraysUnpackItemForItem()
	{
		// An item holding a comma and an empty item must both come back unchanged, so item
		// boundaries survive the round trip.
		string[] values = { "paddock", "a,b", "", "soil water" };
		Assert.Equal(values, RoundTrip(values));
		Assert.Empty(RoundTrip(new string[0]));
		// A 6000-character item must also come back whole.
		string[] longItem = { new string('x', 6000) };
		Assert.Equal(longItem, RoundTrip(longItem));
	}

	/// <summary>
	/// Packs into a buffer of exactly memorySize bytes and unpacks from the start. Because back
	/// starts null, the result array reaches it only through ref.
	/// </summary>
	static string[] RoundTrip(string[] values)
	{
		byte[] buffer = new byte[Module1.memorySize(values)];
		string[] back = null;
		fixed (byte* start = buffer)
		{
			sbyte* cursor = (sbyte*)start;
			Module1.pack((sbyte*)&cursor, values);
			cursor = (sbyte*)start;
			Module1.unpackWithConverter((sbyte*)&cursor, ref back);
		}
		return back;
	}
}
