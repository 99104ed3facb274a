/*
 * Tests the data tree code without the player. Tree builds PipboyValue trees through the app's own
 * classes. DataProtocolParserTests writes binary records by hand, passes them to
 * DataProtocolParser.ParseCommand, logs each callback, and builds a tree keyed by id.
 * PipboySerializerTests round-trips a tree through PipboySerializer and PipboyUnserializer,
 * including a stream that gives one byte a read and one that ends early, and checks a partial
 * ByteBuffer read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

/// <summary>
/// Builds data trees through the app's own value classes. PipboyArray is internal to the app, so it
/// is made and filled through reflection.
/// </summary>
static class Tree
{
    public static PipboyValue Array(uint id, List<PipboyValue> elements)
    {
        // The type is looked up by name in the app's assembly because test code cannot name it
        // directly.
        Type type = typeof(PipboyValue).Assembly.GetType("PipboyArray");
        PipboyValue array = (PipboyValue)Activator.CreateInstance(type);
        array.Id = id;
        // Update takes the element list as its only argument.
        type.GetMethod("Update").Invoke(array, new object[] { elements });
        return array;
    }

    public static PipboyValue Prim<T>(uint id, T value)
    {
        return new PipboyPrimitiveValue<T>(value) { Id = id };
    }

    public static PipboyObject Object(uint id, params (string Key, PipboyValue Value)[] members)
    {
        PipboyObject obj = new PipboyObject { Id = id };
        // A new object has nothing to remove, so the removed list is empty.
        obj.Update(members.Select(m => new KeyValuePair<string, PipboyValue>(m.Key, m.Value)).ToList(), new List<PipboyValue>());
        return obj;
    }
}

public class DataProtocolParserTests
{
    // Tags: 0 BOOL, 1 INT_8, 3 INT_32, 4 UINT_32, 5 FLOAT, 6 STRING, 7 ARRAY, 8 OBJECT.
    static byte[] Rec(byte tag, uint id, params byte[][] value)
    {
        // A record is one tag byte, the id as four bytes in machine byte order, then the value
        // bytes; Rec(0, 1, {1}) on a little-endian machine is 0, 1, 0, 0, 0, 1.
        return new[] { new[] { tag }, BitConverter.GetBytes(id) }.Concat(value).SelectMany(b => b).ToArray();
    }

    static byte[] Str(string s)
    {
        // Strings go on the wire as UTF-8 ending in a NUL byte.
        return Encoding.UTF8.GetBytes(s + "\0");
    }

    static byte[] U16(int n)
    {
        return BitConverter.GetBytes((ushort)n);
    }

    static byte[] U32(uint n)
    {
        return BitConverter.GetBytes(n);
    }

    static List<string> Parse(byte[] payload, Dictionary<uint, PipboyValue> values)
    {
        List<string> log = new List<string>();
        // Every parsed value is stored by id so later array and object records can refer to it;
        // the records therefore have to come after the values they name.
        Action<uint, PipboyValue> keep = (id, v) => values[id] = v;
        // Integers are widened to long and floats to double before going into the tree, matching
        // the primitive types Tree.Prim makes.
        DataProtocolParser.ParseCommand(payload,
            (b, id) => { log.Add("bool " + id + "=" + b); keep(id, Tree.Prim(id, b)); },
            (i, id) => { log.Add("int " + id + "=" + i); keep(id, Tree.Prim(id, (long)i)); },
            (u, id) => { log.Add("uint " + id + "=" + u); keep(id, Tree.Prim(id, (long)u)); },
            (f, id) => { log.Add("float " + id + "=" + f); keep(id, Tree.Prim(id, (double)f)); },
            (s, id) => { log.Add("string " + id + "=" + s); keep(id, Tree.Prim(id, s)); },
            (ids, id) =>
            {
                log.Add("array " + id + "=" + string.Join(",", ids));
                // Element ids are looked up in values, so an array naming an id that was not sent
                // earlier throws.
                keep(id, Tree.Array(id, ids.Select(x => values[x]).ToList()));
            },
            (added, removed, id) =>
            {
                // The log line lists added members as key:id, then a slash, then the removed ids.
                log.Add("object " + id + "=" + string.Join(",", added.Select(p => p.Key + ":" + p.Value)) + "/" + string.Join(",", removed));
                ((PipboyObject)values[id]).Update(added.Select(p => new KeyValuePair<string, PipboyValue>(p.Key, values[p.Value])).ToList(), removed.Select(x => values[x]).ToList());
            });
        return log;
    }

    [Fact]
    public void DataUpdateReachesEachCallbackAndBuildsTheTree()
    {
        // Traced: the INT_8 byte 0xFE reads as -2, the array has count 2 and ids 3 then 2, the
        // first object update adds three members and removes none, and the second adds two and
        // removes id 4.
        byte[] payload = new[]
        {
            Rec(0, 1, new byte[] { 1 }),
            Rec(1, 2, new byte[] { 0xFE }),
            Rec(3, 3, BitConverter.GetBytes(-70000)),
            Rec(4, 4, U32(4000000000)),
            Rec(5, 5, BitConverter.GetBytes(1.5f)),
            Rec(6, 6, Str("Vault Ü")),
            Rec(7, 7, U16(2), U32(3), U32(2)),
            Rec(8, 0, U16(3), U32(1), Str("flag"), U32(6), Str("name"), U32(4), Str("old"), U16(0)),
            Rec(8, 0, U16(2), U32(7), Str("list"), U32(5), Str("rate"), U16(1), U32(4)),
        }.SelectMany(b => b).ToArray();
        // The root is seeded as id 0 because the object callback casts values[id] to PipboyObject.
        Dictionary<uint, PipboyValue> values = new Dictionary<uint, PipboyValue> { [0] = new PipboyObject() };

        Assert.Equal(new[]
        {
            "bool 1=True", "int 2=-2", "int 3=-70000", "uint 4=4000000000", "float 5=1.5", "string 6=Vault Ü",
            "array 7=3,2", "object 0=flag:1,name:6,old:4/", "object 0=list:7,rate:5/4",
        }, Parse(payload, values));
        // After the second update "old" is gone, and the list keeps its order of 3 then 2.
        Assert.Equal("[0]{\n\"flag\" : [1]True\n\"name\" : [6]Vault Ü\n\"list\" : [7][\n[3]-70000,\n[2]-2,\n]\n\n\"rate\" : [5]1.5\n}\n",
            values[0].Serialize());
    }

    [Fact]
    public void TruncatedRecordEndsParsingAndKeepsEarlierRecords()
    {
        // The string record has no closing NUL, so parsing stops there and only the bool before it
        // is reported.
        byte[] payload = Rec(0, 1, new byte[] { 1 }).Concat(Rec(6, 2, Encoding.UTF8.GetBytes("no end"))).ToArray();

        Assert.Equal(new[] { "bool 1=True" }, Parse(payload, new Dictionary<uint, PipboyValue>()));
    }

    [Fact]
    public void UnknownTagSkipsOnlyItsHeader()
    {
        // Tag 9 is outside the known tags; only its five-byte header is skipped and the bool after
        // it is still read.
        byte[] payload = Rec(9, 1).Concat(Rec(0, 2, new byte[] { 0 })).ToArray();

        Assert.Equal(new[] { "bool 2=False" }, Parse(payload, new Dictionary<uint, PipboyValue>()));
    }
}

public class PipboySerializerTests
{
    [Fact]
    public void TreeSurvivesRoundTripWithItsIds()
    {
        // The tree mixes long, double, bool, float and uint values and a nested object, with ids 1
        // to 10.
        PipboyObject root = Tree.Object(10,
            ("name", Tree.Prim(1, "Nate")),
            ("hp", Tree.Prim(2, 87.5)),
            ("alive", Tree.Prim(3, true)),
            ("items", Tree.Array(4, new List<PipboyValue>
            {
                Tree.Prim(5, 5000000000L), Tree.Object(6, ("count", Tree.Prim(7, -3))), Tree.Prim(8, 1.25f), Tree.Prim(9, 7u),
            })));
        ByteBuffer written = new ByteBuffer(8);
        root.SerializeFast(new PipboySerializer(written));

        PipboyUnserializer unserializer = new PipboyUnserializer(new MemoryStream(written.GetDataCopy()));
        // ReadType takes the root's type marker off the stream before UnserializeFast reads the
        // body.
        Assert.Equal(PipboyValue.ePipboyValueType.Object, unserializer.ReadType());
        PipboyObject copy = new PipboyObject();
        Dictionary<uint, PipboyValue> created = new Dictionary<uint, PipboyValue>();
        // The callback fires once for each created value, so the root's id 10 and its nine
        // descendants should all appear.
        copy.UnserializeFast(unserializer, (id, v) => created.Add(id, v));

        Assert.Equal(Enumerable.Range(1, 10).Select(i => (uint)i), created.Keys.OrderBy(k => k));
        Assert.All(created, p => Assert.Equal(p.Key, p.Value.Id));
        ByteBuffer rewritten = new ByteBuffer(8);
        copy.SerializeFast(new PipboySerializer(rewritten));
        // Serializing the copy must give the same bytes as the original.
        Assert.Equal(written.GetDataCopy(), rewritten.GetDataCopy());

        // A stream that hands over a byte a read gives the same tree; one that ends early is an error.
        unserializer = new PipboyUnserializer(new Trickle(written.GetDataCopy()));
        unserializer.ReadType();
        copy = new PipboyObject();
        copy.UnserializeFast(unserializer, (id, v) => { });
        Assert.Equal(root.Serialize(), copy.Serialize());
        // Cutting the last two bytes leaves the body incomplete, and reading it must throw
        // EndOfStreamException.
        unserializer = new PipboyUnserializer(new MemoryStream(written.GetDataCopy(), 0, written.Length - 2));
        unserializer.ReadType();
        Assert.Throws<EndOfStreamException>(() => new PipboyObject().UnserializeFast(unserializer, (id, v) => { }));
    }

    sealed class Trickle : MemoryStream
    {
        public Trickle(byte[] bytes) : base(bytes) { }

        public override int Read(byte[] buffer, int offset, int count)
        {
            // At most one byte is returned per call, so a reader that expects one Read to fill its
            // request would get the tree wrong.
            return base.Read(buffer, offset, Math.Min(count, 1));
        }
    }

    [Fact]
    public void ByteBufferReadFromKeepsBytesOfAStreamThatEndsEarly()
    {
        ByteBuffer buffer = new ByteBuffer(2);

        // Five bytes are asked for but the stream holds three: the call returns false and keeps
        // the three it got.
        Assert.False(buffer.ReadFrom(new MemoryStream(new byte[] { 1, 2, 3 }), 5));
        Assert.Equal(new byte[] { 1, 2, 3 }, buffer.GetDataCopy());
    }
}
