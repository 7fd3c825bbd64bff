/*
 * Bridges managed values to native message routines: extern declarations bind to entry points in
 * ApsimShared.dll and ComponentInterface2.dll, and managed overloads add string and array handling
 * on top. For bool, int, float and double, and for string and arrays of int, float, double and
 * string, there is a pack, an unpackWithConverter (except for bool arrays), a memorySize and a
 * DDML overload. Callers therefore reach the right routine through the static type of the value.
 * Array overloads pack a leading int count and then each element through the scalar pack, and
 * memorySize mirrors this by adding 4 for that count. DDML returns a fixed type description, and
 * the array variants are derived from the scalar one.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Collections.Specialized;

using System.Reflection;

[assembly: AssemblyVersion("1.0.0.0")]

/// <summary>
/// All members are static. Callers need unsafe code to supply the message buffer pointer, which the
/// managed overloads pass unchanged to every native call they make.
/// </summary>
internal static class Module1
{
	/// <summary>
	/// Both queries take a component name and write their answer into a caller-allocated
	/// StringBuilder marshalled as an ANSI string. The builder must be given enough capacity before
	/// the call, because marshalling hands native code a buffer of that size.
	/// </summary>
	[DllImport("ApsimShared.dll", EntryPoint = "getComponentType", SetLastError = false, CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.StdCall)]
	public static extern void getComponentType([MarshalAs(UnmanagedType.LPStr)] string ComponentName, [MarshalAs(UnmanagedType.LPStr)] StringBuilder ComponentType);

	[DllImport("ApsimShared.dll", EntryPoint = "getChildren", SetLastError = false, CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.StdCall)]
	public static extern void getChildren([MarshalAs(UnmanagedType.LPStr)] string ComponentName, [MarshalAs(UnmanagedType.LPStr)] StringBuilder Children);

	/// <summary>
	/// These pack externs differ only in their data parameter, so C# overload resolution picks the
	/// native entry point from the argument's static type.
	/// </summary>
	[DllImport("ComponentInterface2.dll", EntryPoint = "CIPackDouble", SetLastError = false, CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.StdCall)]
	public static extern unsafe void pack(sbyte* messageData, double Data);

	[DllImport("ComponentInterface2.dll", EntryPoint = "CIPackSingle", SetLastError = false, CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.StdCall)]
	public static extern unsafe void pack(sbyte* messageData, float Data);

	[DllImport("ComponentInterface2.dll", EntryPoint = "CIPackInt", SetLastError = false, CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.StdCall)]
	public static extern unsafe void pack(sbyte* messageData, int Data);

	[DllImport("ComponentInterface2.dll", EntryPoint = "CIPackBool", SetLastError = false, CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.StdCall)]
	public static extern unsafe void pack(sbyte* messageData, bool Data);

	/// <summary>
	/// Unpack externs return results through their parameters. String forms fill a StringBuilder,
	/// scalar forms write through ref, and array forms take a pointer to storage plus a pointer to
	/// an int count.
	/// </summary>
	[DllImport("ComponentInterface2.dll", EntryPoint = "CIUnPackStringArrayWithConverter", SetLastError = false, CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.StdCall)]
	public static extern unsafe void unpackStringArrayWithConverter(sbyte* messageData, [MarshalAs(UnmanagedType.LPStr)] StringBuilder Data);

	[DllImport("ComponentInterface2.dll", EntryPoint = "CIUnPackDoubleArrayWithConverter", SetLastError = false, CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.StdCall)]
	public static extern unsafe void unpackWithConverter(sbyte* messageData, double* Data, int* numValues);

	[DllImport("ComponentInterface2.dll", EntryPoint = "CIUnPackSingleArrayWithConverter", SetLastError = false, CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.StdCall)]
	public static extern unsafe void unpackWithConverter(sbyte* messageData, float* Data, int* numValues);

	[DllImport("ComponentInterface2.dll", EntryPoint = "CIUnPackIntArrayWithConverter", SetLastError = false, CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.StdCall)]
	public static extern unsafe void unpackWithConverter(sbyte* messageData, int* Data, int* numValues);

	[DllImport("ComponentInterface2.dll", EntryPoint = "CIUnPackStringWithConverter", SetLastError = false, CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.StdCall)]
	public static extern unsafe void unpackWithConverter(sbyte* messageData, [MarshalAs(UnmanagedType.LPStr)] StringBuilder Data);

	[DllImport("ComponentInterface2.dll", EntryPoint = "CIUnPackDoubleWithConverter", SetLastError = false, CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.StdCall)]
	public static extern unsafe void unpackWithConverter(sbyte* messageData, ref double Data);

	[DllImport("ComponentInterface2.dll", EntryPoint = "CIUnPackSingleWithConverter", SetLastError = false, CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.StdCall)]
	public static extern unsafe void unpackWithConverter(sbyte* messageData, ref float Data);

	[DllImport("ComponentInterface2.dll", EntryPoint = "CIUnPackIntWithConverter", SetLastError = false, CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.StdCall)]
	public static extern unsafe void unpackWithConverter(sbyte* messageData, ref int Data);

	[DllImport("ComponentInterface2.dll", EntryPoint = "CIUnPackBoolWithConverter", SetLastError = false, CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.StdCall)]
	public static extern unsafe void unpackWithConverter(sbyte* messageData, ref bool Data);

	/// <summary>
	/// Each memorySize extern returns a uint byte count computed by the native library, and the
	/// array overloads below add these up per element.
	/// </summary>
	[DllImport("ComponentInterface2.dll", EntryPoint = "CIMemorySizeString", SetLastError = false, CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.StdCall)]
	public static extern uint memorySize([MarshalAs(UnmanagedType.LPStr)] string Data);

	[DllImport("ComponentInterface2.dll", EntryPoint = "CIMemorySizeDouble", SetLastError = false, CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.StdCall)]
	public static extern uint memorySize(double Data);

	[DllImport("ComponentInterface2.dll", EntryPoint = "CIMemorySizeSingle", SetLastError = false, CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.StdCall)]
	public static extern uint memorySize(float Data);

	[DllImport("ComponentInterface2.dll", EntryPoint = "CIMemorySizeInt", SetLastError = false, CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.StdCall)]
	public static extern uint memorySize(int Data);

	[DllImport("ComponentInterface2.dll", EntryPoint = "CIMemorySizeBool", SetLastError = false, CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.StdCall)]
	public static extern uint memorySize(bool Data);

	/// <summary>
	/// This extern string packer is wrapped by pack(sbyte*, string), so strings share the pack name
	/// with the other types.
	/// </summary>
	[DllImport("ComponentInterface2.dll", EntryPoint = "CIPackString", SetLastError = false, CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.StdCall)]
	public static extern unsafe void packRaw(sbyte* messageData, [MarshalAs(UnmanagedType.LPStr)] string Data);

	/// <summary>
	/// Each scalar DDML overload ignores its argument and returns a constant; the parameter exists
	/// only so overload resolution selects the description that matches a value's type.
	/// </summary>
	internal static string DDML(bool Data)
	{
		return "<type kind=\"bool\"/>";
	}

	internal static string DDML(int Data)
	{
		return "<type kind=\"integer4\"/>";
	}

	internal static string DDML(float Data)
	{
		return "<type kind=\"single\"/>";
	}

	internal static string DDML(double Data)
	{
		return "<type kind=\"double\"/>";
	}

	internal static string DDML(string Data)
	{
		return "<type kind=\"string\"/>";
	}

	/// <summary>
	/// Forwarding lets the string[] overload call pack(messageData, values[i]) exactly like the
	/// numeric arrays do.
	/// </summary>
	internal static unsafe void pack(sbyte* messageData, string Data)
	{
		packRaw(messageData, Data);
	}

	internal static unsafe void unpackWithConverter(sbyte* messageData, ref string st)
	{
		// A 5000-character buffer is handed to native code to fill, and its contents are then
		// copied out with ToString.
		StringBuilder stringBuilder = new StringBuilder(5000);
		unpackWithConverter(messageData, stringBuilder);
		st = stringBuilder.ToString();
	}

	internal static unsafe void unpackWithConverter(sbyte* messageData, ref string[] values)
	{
		StringBuilder stringBuilder = new StringBuilder(5000);
		unpackStringArrayWithConverter(messageData, stringBuilder);
		// The comma-separated text is split with SplitStringHonouringQuotes from CSGeneral. The
		// values array is then resized to the item count, so a null or wrongly sized array on
		// entry is replaced. Every double-quote character is stripped from each item.
		StringCollection stringCollection = CSGeneral.StringManip.SplitStringHonouringQuotes(stringBuilder.ToString(), ",");
		Array.Resize<string>(ref values, stringCollection.Count);
		for (int i = 0; i < stringCollection.Count; i++)
		{
			values[i] = stringCollection[i].Replace("\"", "");
		}
	}

	internal static unsafe void pack(sbyte* messageData, int[] values)
	{
		// The layout is the count first, as an int, then the elements in index order. A null array
		// throws at values.Length before anything is packed, and an empty array packs only the
		// count.
		pack(messageData, values.Length);
		for (int i = 0; i < values.Length; i++)
		{
			pack(messageData, values[i]);
		}
	}

	internal static uint memorySize(int[] values)
	{
		// The sum starts at 4 to cover the int count that pack writes. For a three-element array,
		// the result is 4 plus the three native per-element sizes.
		uint num = 4u;
		for (int i = 0; i < values.Length; i++)
		{
			num += memorySize(values[i]);
		}
		return num;
	}

	internal static string DDML(int[] values)
	{
		string text = DDML(default(int));
		// The array form is derived from the scalar description: <type kind="integer4"/> loses its
		// last two characters, />, and gains array="T"/>, giving <type kind="integer4"
		// array="T"/>. This relies on the scalar string ending in />.
		return text.Substring(0, text.Length - 2) + " array=\"T\"/>";
	}

	internal static unsafe void pack(sbyte* messageData, float[] values)
	{
		// This uses the same count-then-elements layout as the int[] overload, with each element
		// going through the float pack extern.
		pack(messageData, values.Length);
		for (int i = 0; i < values.Length; i++)
		{
			pack(messageData, values[i]);
		}
	}

	internal static uint memorySize(float[] values)
	{
		// The 4 bytes for the count are added to the native size of each float.
		uint num = 4u;
		for (int i = 0; i < values.Length; i++)
		{
			num += memorySize(values[i]);
		}
		return num;
	}

	internal static string DDML(float[] values)
	{
		string text = DDML(default(float));
		// The same trimming applies to the single description, giving <type kind="single"
		// array="T"/>.
		return text.Substring(0, text.Length - 2) + " array=\"T\"/>";
	}

	internal static unsafe void pack(sbyte* messageData, double[] values)
	{
		// The count is packed as an int, followed by each double in order.
		pack(messageData, values.Length);
		for (int i = 0; i < values.Length; i++)
		{
			pack(messageData, values[i]);
		}
	}

	internal static uint memorySize(double[] values)
	{
		// As with the other arrays, the result is the int count plus the native size of each
		// element.
		uint num = 4u;
		for (int i = 0; i < values.Length; i++)
		{
			num += memorySize(values[i]);
		}
		return num;
	}

	internal static string DDML(double[] values)
	{
		string text = DDML(default(double));
		// This yields <type kind="double" array="T"/> from the scalar double description.
		return text.Substring(0, text.Length - 2) + " array=\"T\"/>";
	}

	internal static unsafe void pack(sbyte* messageData, string[] values)
	{
		// Each string goes through pack(sbyte*, string), and therefore through packRaw.
		pack(messageData, values.Length);
		for (int i = 0; i < values.Length; i++)
		{
			pack(messageData, values[i]);
		}
	}

	internal static uint memorySize(string[] values)
	{
		uint num = 4u;
		for (int i = 0; i < values.Length; i++)
		{
			// Sizes come from the native string overload for each item, which receives the string
			// itself rather than a fixed-width value.
			num += memorySize(values[i]);
		}
		return num;
	}

	internal static string DDML(string[] values)
	{
		// A typed null local is needed because a bare null literal would be ambiguous between the
		// string overload and the array DDML overloads; DDML ignores the value anyway.
		string value = null;
		string text = DDML(value);
		return text.Substring(0, text.Length - 2) + " array=\"T\"/>";
	}
}
