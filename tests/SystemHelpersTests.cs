/*
 * Checks the partial-framework helpers against the standard types: ConvertAll's mapping and
 * argument checks, Enum.ToObject from different integer widths, NameValueCollection accessors on
 * plain and web header collections, and IComparerWrapper feeding a wrapped comparer to a sort.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using Xunit;
using PartialArray = Unity.Partial.System.Array;
using PartialEnum = Unity.Partial.System.Enum;
using PartialNameValue = Unity.Partial.System.Collections.Specialized.NameValueCollection;
using PartialNameObject = Unity.Partial.System.Collections.Specialized.NameObjectCollectionBase;

public class SystemHelpersTests
{
    [Fact]
    public void ConvertAllMapsEachElementAndRejectsNulls()
    {
        Assert.Equal(new[] { "1", "22" }, PartialArray.ConvertAll(new[] { 1, 22 }, i => i.ToString()));
        // Each null argument is named in its exception: array first, then converter.
        Assert.Equal("array", Assert.Throws<ArgumentNullException>(() => PartialArray.ConvertAll<int, int>(null, i => i)).ParamName);
        Assert.Equal("converter", Assert.Throws<ArgumentNullException>(() => PartialArray.ConvertAll<int, int>(new int[0], null)).ParamName);
    }

    [Fact]
    public void EnumToObjectGivesAValueOfTheEnumType()
    {
        // A byte and a ulong both give the enum member with that number, while a type that is not
        // an enum throws.
        Assert.Equal(DayOfWeek.Wednesday, PartialEnum.ToObject(typeof(DayOfWeek), (byte)3));
        Assert.Equal(DayOfWeek.Saturday, PartialEnum.ToObject(typeof(DayOfWeek), 6UL));
        Assert.Throws<ArgumentException>(() => PartialEnum.ToObject(typeof(int), 1));
    }

    [Fact]
    public void NameValueHelpersWorkOnPlainAndHeaderCollections()
    {
        // WebHeaderCollection derives from NameValueCollection, so each helper runs on both kinds.
        foreach (NameValueCollection collection in new[] { new NameValueCollection(), new WebHeaderCollection() })
        {
            collection.Add("Accept", "a");
            collection.Add("Accept", "b");
            // set_Item replaces both earlier Accept values with one, and the lookup by "accept"
            // below shows that keys match without regard to case.
            PartialNameValue.set_Item(collection, "Accept", "c");
            PartialNameValue.set_Item(collection, "Host", "h");

            Assert.Equal("c", PartialNameValue.get_Item(collection, "accept"));
            Assert.Null(PartialNameValue.get_Item(collection, "Missing"));
            // Keys keep their insertion order, and Accept counts once though it was set three
            // times.
            Assert.Equal(new[] { "Accept", "Host" }, PartialNameValue.get_AllKeys(collection));
            Assert.Equal(2, PartialNameObject.get_Count(collection));
        }
        // An argument that is not a NameObjectCollectionBase ends in InvalidCastException.
        Assert.Throws<InvalidCastException>(() => PartialNameObject.get_Count(new Hashtable()));
    }

    [Fact]
    public void ComparerWrapperSortsWithTheWrappedComparer()
    {
        List<object> items = new List<object> { "b", "C", "a" };

        // Ordinal order puts uppercase 'C' (67) before lowercase 'a' (97).
        items.Sort(new IComparerWrapper(StringComparer.Ordinal));

        Assert.Equal(new object[] { "C", "a", "b" }, items);
    }
}
