// Stand-in for the game's server (not rebuilt): turns a JSON state file into the records that the
// app's DataProtocolParser reads. Numbers with '.', 'e' or 'E' become FLOAT, other numbers INT_32
// (UINT_32 above int range); a string "@a.b.0" is a reference: the UINT_32 id of the node at that
// path (keys and array indices, dot separated). JSON null is not allowed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace GameServer
{
    /// <summary>
    /// Record type tags, in the order of DataProtocolParser.eValueType.
    /// </summary>
    internal enum RecordType : byte
    {
        Bool,
        Int8,
        UInt8,
        Int32,
        UInt32,
        Float,
        String,
        Array,
        Object
    }

    /// <summary>
    /// One value of the data tree with the id the app knows it by.
    /// </summary>
    internal sealed class Node
    {
        public uint Id;
        public RecordType Type;
        public object Value;
        public List<KeyValuePair<string, Node>> Members;
        public List<Node> Elements;
    }

    /// <summary>
    /// Holds the tree last loaded. Loading another file keeps the ids of values found at the same
    /// path with the same kind, so the records it returns are only what changed.
    /// </summary>
    internal sealed class StateTree
    {
        private uint _nextId;
        private Node _root;
        private List<KeyValuePair<Node, string>> _references = new List<KeyValuePair<Node, string>>();

        /// <summary>
        /// Loads a state file; returns the records that bring the previous tree (none at first) to
        /// it. The root object always has id 0.
        /// </summary>
        public byte[] Load(string path)
        {
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllBytes(path)))
            {
                if (document.RootElement.ValueKind != JsonValueKind.Object)
                {
                    throw new InvalidDataException("the state's root must be an object");
                }

                _references.Clear();
                Node root = Build(document.RootElement, _root);
                foreach (KeyValuePair<Node, string> reference in _references)
                {
                    reference.Key.Value = Find(root, reference.Value).Id;
                }

                byte[] records = Encode(root, _root);
                _root = root;
                return records;
            }
        }

        /// <summary>
        /// Every record of the current tree, for a client that has none of it.
        /// </summary>
        public byte[] Full()
        {
            return Encode(_root, null);
        }

        private Node Build(JsonElement element, Node old)
        {
            Node node = new Node { Type = TypeOf(element) };
            if (old == null || Kind(old.Type) != Kind(node.Type))
            {
                old = null;
                node.Id = _nextId++;
            }
            else
            {
                node.Id = old.Id;
            }

            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    node.Members = new List<KeyValuePair<string, Node>>();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        Node member = Build(property.Value, old == null ? null : Member(old, property.Name));
                        node.Members.Add(new KeyValuePair<string, Node>(property.Name, member));
                    }
                    break;

                case JsonValueKind.Array:
                    node.Elements = new List<Node>();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        int index = node.Elements.Count;
                        node.Elements.Add(Build(item, old != null && index < old.Elements.Count ? old.Elements[index] : null));
                    }
                    break;

                case JsonValueKind.String:
                    string text = element.GetString();
                    if (node.Type == RecordType.UInt32)
                    {
                        _references.Add(new KeyValuePair<Node, string>(node, text.Substring(1)));
                    }
                    else
                    {
                        node.Value = text;
                    }
                    break;

                case JsonValueKind.Number:
                    node.Value = node.Type == RecordType.Float ? element.GetSingle() : node.Type == RecordType.Int32 ? element.GetInt32() : (object)element.GetUInt32();
                    break;

                default:
                    node.Value = element.GetBoolean();
                    break;
            }

            return node;
        }

        private static RecordType TypeOf(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object: return RecordType.Object;
                case JsonValueKind.Array: return RecordType.Array;
                case JsonValueKind.True:
                case JsonValueKind.False: return RecordType.Bool;
                case JsonValueKind.String: return element.GetString().StartsWith('@') ? RecordType.UInt32 : RecordType.String;
                case JsonValueKind.Number:
                    if (element.GetRawText().IndexOfAny(new[] { '.', 'e', 'E' }) >= 0)
                    {
                        return RecordType.Float;
                    }
                    return element.TryGetInt32(out _) ? RecordType.Int32 : RecordType.UInt32;
                default:
                    throw new InvalidDataException("unsupported JSON value: " + element.GetRawText());
            }
        }

        /// <summary>
        /// The app keeps ints and uints alike as long, so an id may move between the two.
        /// </summary>
        private static RecordType Kind(RecordType type)
        {
            return type == RecordType.UInt32 ? RecordType.Int32 : type;
        }

        private static Node Member(Node node, string key)
        {
            foreach (KeyValuePair<string, Node> member in node.Members)
            {
                if (member.Key == key)
                {
                    return member.Value;
                }
            }
            return null;
        }

        private static Node Find(Node root, string path)
        {
            Node node = root;
            foreach (string part in path.Split('.'))
            {
                int index;
                if (node != null && node.Members != null)
                {
                    node = Member(node, part);
                }
                else if (node != null && node.Elements != null && int.TryParse(part, out index) && index >= 0 && index < node.Elements.Count)
                {
                    node = node.Elements[index];
                }
                else
                {
                    node = null;
                }
            }
            return node ?? throw new InvalidDataException("unknown reference @" + path);
        }

        private static byte[] Encode(Node root, Node old)
        {
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                Write(writer, root, old);
                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Children go before their parent, since the app looks up a container's child ids while
        /// it parses the container. old is the node this one replaces, or null when it is new.
        /// </summary>
        private static void Write(BinaryWriter writer, Node node, Node old)
        {
            if (old != null && old.Id != node.Id)
            {
                old = null;
            }

            switch (node.Type)
            {
                case RecordType.Object:
                    List<KeyValuePair<string, Node>> added = new List<KeyValuePair<string, Node>>();
                    List<uint> removed = new List<uint>();
                    foreach (KeyValuePair<string, Node> member in node.Members)
                    {
                        Node oldMember = old == null ? null : Member(old, member.Key);
                        Write(writer, member.Value, oldMember);
                        if (oldMember == null || oldMember.Id != member.Value.Id)
                        {
                            added.Add(member);
                        }
                    }
                    if (old != null)
                    {
                        foreach (KeyValuePair<string, Node> oldMember in old.Members)
                        {
                            Node member = Member(node, oldMember.Key);
                            if (member == null || member.Id != oldMember.Value.Id)
                            {
                                removed.Add(oldMember.Value.Id);
                            }
                        }
                    }
                    if (old == null || added.Count > 0 || removed.Count > 0)
                    {
                        WriteHeader(writer, node);
                        writer.Write(checked((ushort)added.Count));
                        foreach (KeyValuePair<string, Node> member in added)
                        {
                            writer.Write(member.Value.Id);
                            WriteString(writer, member.Key);
                        }
                        writer.Write(checked((ushort)removed.Count));
                        foreach (uint id in removed)
                        {
                            writer.Write(id);
                        }
                    }
                    break;

                case RecordType.Array:
                    bool changed = old == null || old.Elements.Count != node.Elements.Count;
                    for (int i = 0; i < node.Elements.Count; i++)
                    {
                        Node oldElement = old != null && i < old.Elements.Count ? old.Elements[i] : null;
                        Write(writer, node.Elements[i], oldElement);
                        changed |= oldElement == null || oldElement.Id != node.Elements[i].Id;
                    }
                    if (changed)
                    {
                        WriteHeader(writer, node);
                        writer.Write(checked((ushort)node.Elements.Count));
                        foreach (Node element in node.Elements)
                        {
                            writer.Write(element.Id);
                        }
                    }
                    break;

                default:
                    if (old == null || old.Type != node.Type || !old.Value.Equals(node.Value))
                    {
                        WriteHeader(writer, node);
                        switch (node.Value)
                        {
                            case bool b: writer.Write(b); break;
                            case int i: writer.Write(i); break;
                            case uint u: writer.Write(u); break;
                            case float f: writer.Write(f); break;
                            default: WriteString(writer, (string)node.Value); break;
                        }
                    }
                    break;
            }
        }

        private static void WriteHeader(BinaryWriter writer, Node node)
        {
            writer.Write((byte)node.Type);
            writer.Write(node.Id);
        }

        private static void WriteString(BinaryWriter writer, string text)
        {
            writer.Write(Encoding.UTF8.GetBytes(text));
            writer.Write((byte)0);
        }
    }
}
