/*
 * Checks the managed helpers: the DDML type text for a scalar and for arrays, quote-aware
 * splitting in StringManip, and the style names UIBits offers.
 */
using System;
using System.Linq;
using System.Collections.Specialized;
using CSGeneral;
using Xunit;

public class ManagedTests
{
	[Fact]
	public void DDMLDescribesScalarsAndArrays()
	{
		Assert.Equal("<type kind=\"double\"/>", Module1.DDML(0.0));
		Assert.Equal("<type kind=\"integer4\" array=\"T\"/>", Module1.DDML(new int[0]));
		Assert.Equal("<type kind=\"string\" array=\"T\"/>", Module1.DDML(new string[0]));
	}

	[Fact]
	public void SplitHonoursQuotesAndKeepsThem()
	{
		// The quoted "b,c" stays one item with its quotes kept, and the trailing ",," yields two
		// empty items. An empty input yields no items at all.
		StringCollection items = StringManip.SplitStringHonouringQuotes("a,\"b,c\",,", ",");
		Assert.Equal(new[] { "a", "\"b,c\"", "", "" }, items.Cast<string>());
		Assert.Empty(StringManip.SplitStringHonouringQuotes("", ","));
	}

	[Fact]
	public void StylesOffersClassicAndSolid()
	{
		Assert.Equal(new[] { "Classic", "Solid" }, Enum.GetNames<UIBits.Styles>());
	}
}
