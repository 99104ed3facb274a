/*
 * Checks the app's Version type: parsing and printing, segment-by-segment ordering, equality
 * across different segment counts, and how its operators treat null.
 */
using Xunit;

public class VersionTests
{
    [Fact]
    public void ParsesAndOrdersSegmentBySegment()
    {
        Version v = new Version("1.2.10.0");
        Assert.Equal("1.2.10.0", v.ToString());
        // Segments compare as numbers, so 10 is above 9.
        Assert.True(new Version("1.2.9.0") < v);
        Assert.True(new Version("1.3.0.0") > v);
        Assert.True(v == new Version(1, 2, 10, 0));
        Assert.True(v < Version.LASTEST);
    }

    [Fact]
    public void ComparesOnlyCommonSegmentsAndTakesNullForEquality()
    {
        Version shorter = new Version(1, 2);
        // Only the two common segments are compared, so 1.2 equals 1.2.5.
        Assert.True(shorter == new Version(1, 2, 5));
        Assert.True(shorter >= new Version(1, 2, 5) && shorter <= new Version(1, 2, 5));
        // Equals with a string is false even when the text matches.
        Assert.False(shorter.Equals("1.2"));

        Version none = null;
        Assert.True(none == null);
        Assert.False(shorter == none);
        Assert.True(none != shorter);
    }
}
