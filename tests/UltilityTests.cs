/*
 * Checks both number formats: FormatNumber shortens with K, M and B, and CoinToStringNoMark groups
 * thousands with dots.
 */
using System.Linq;
using Xunit;

public class UltilityTests
{
    [Fact]
    public void NumbersAreShortenedOrMarked()
    {
        Assert.Equal(new[] { "999", "10K", "1.5M", "2B" },
            new long[] { 999, 10000, 1500000, 2000000000 }.Select(Ultility.FormatNumber));
        Assert.Equal(new[] { "999", "150.000", "1.500.000" },
            new long[] { 999, 150000, 1500000 }.Select(Ultility.CoinToStringNoMark));
    }
}
