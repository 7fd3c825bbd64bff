/*
 * Checks the host's name lookups against a components file that the constructor rewrites before
 * each test. Each line of the file pairs a dotted component name with its type.
 */
using System.IO;
using System.Text;
using Xunit;

public class HostTests
{
	public HostTests()
	{
		File.WriteAllText("components.txt", "paddock paddock\npaddock.wheat wheat\npaddock.wheat.root root\npaddock.soil soilwat\n");
	}

	[Fact]
	public void TypeOfAKnownNameAndNoneForAnUnknown()
	{
		StringBuilder known = new StringBuilder(1000), unknown = new StringBuilder(1000);
		Module1.getComponentType("paddock.wheat", known);
		Module1.getComponentType("paddock.maize", unknown);
		// An unknown name leaves the builder empty rather than throwing.
		Assert.Equal(("wheat", ""), (known.ToString(), unknown.ToString()));
	}

	[Fact]
	public void DirectChildrenOnlyAndNoneForALeaf()
	{
		StringBuilder parent = new StringBuilder(1000), leaf = new StringBuilder(1000);
		Module1.getChildren("paddock", parent);
		Module1.getChildren("paddock.soil", leaf);
		// Only direct children are listed, comma-separated in file order, so paddock.wheat.root is
		// left out of paddock's list. A component with no children gets an empty string.
		Assert.Equal(("paddock.wheat,paddock.soil", ""), (parent.ToString(), leaf.ToString()));
	}
}
