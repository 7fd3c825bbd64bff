// Packs the values given as a string[] and a double[], unpacks them, asks the host for the
// component's type and children, and lists the user-interface styles.
using System;
using System.Globalization;
using System.Linq;
using System.Text;

// Without arguments there is no component name for args[0], so the program prints usage and stops.
if (args.Length == 0)
{
	Console.WriteLine("usage: dotnet run -- <component> <value>...");
	return;
}
string[] strings = args.Skip(1).ToArray();
double[] numbers = strings.Where(s => double.TryParse(s, CultureInfo.InvariantCulture, out _))
	.Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
Console.WriteLine($"{Module1.DDML(strings)} size {Module1.memorySize(strings)}");
Console.WriteLine($"{Module1.DDML(numbers)} size {Module1.memorySize(numbers)}");

// Summing both memorySize results makes the buffer exactly big enough for the two packs in turn.
byte[] message = new byte[Module1.memorySize(strings) + Module1.memorySize(numbers)];
string[] stringsBack = null;
// Numeric unpacking writes through a raw pointer, so its array is sized up front and count
// receives how many items were written.
double[] numbersBack = new double[numbers.Length];
int count = 0;
unsafe
{
	fixed (byte* start = message)
	fixed (double* data = numbersBack)
	{
		sbyte* cursor = (sbyte*)start;
		// pack receives the cursor's address rather than the cursor, so it can move it forward;
		// the second pack then continues where the first stopped.
		Module1.pack((sbyte*)&cursor, strings);
		Module1.pack((sbyte*)&cursor, numbers);
		// The cursor returns to the start, and values are unpacked in the order they were packed.
		cursor = (sbyte*)start;
		Module1.unpackWithConverter((sbyte*)&cursor, ref stringsBack);
		Module1.unpackWithConverter((sbyte*)&cursor, data, &count);
	}
}
Console.WriteLine($"strings: {string.Join(" | ", stringsBack)}");
Console.WriteLine($"numbers ({count}): {string.Join(" ", numbersBack.Select(n => n.ToString(CultureInfo.InvariantCulture)))}");

StringBuilder type = new StringBuilder(1000), children = new StringBuilder(5000);
// An unknown name leaves the builder empty, as the tests show.
Module1.getComponentType(args[0], type);
Module1.getChildren(args[0], children);
Console.WriteLine($"{args[0]}: type {type}, children {children}");
Console.WriteLine($"styles: {string.Join(", ", Enum.GetNames<UIBits.Styles>())}");
