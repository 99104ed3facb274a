/*
 * Maps lower-cased asset paths to their correctly cased form, using a serialized list of key/value
 * pairs on a ScriptableObject. Init copies the list into a dictionary, and
 * GetCaseSensitiveFilePath lower-cases a requested path and returns the stored form, or the
 * request unchanged when nothing matches. The custom serializer writes and reads a count followed
 * by two strings per pair. Init has to run again after deserialization and before any lookup,
 * because the dictionary is neither serialized nor rebuilt by Unity_Deserialize.
 */
using UnityEngine;
using System.Collections.Generic;

using Object = UnityEngine.Object;

using UnityEngine.Serialization;

public partial class CaseSensitiveAssetsDictionary : ScriptableObject, IUnitySerializable
{
    /// <summary>
    /// One stored pair, serialized as the key string and then the value string; it holds no object
    /// references, so its remap step does nothing.
    /// </summary>
    [System.Serializable]
    private class CaseMapping : IUnitySerializable
    {
        [SerializeField]
        protected string _key;
        [SerializeField]
        protected string _value;

        public string Key
        {
            get
            {
                return _key;
            }
        }

        public string Value
        {
            get
            {
                return _value;
            }
        }

        public virtual void Unity_Serialize(int depth)
        {
            SerializedStateWriter.Instance.WriteString(_key);
            SerializedStateWriter.Instance.WriteString(_value);
        }

        public virtual void Unity_Deserialize(int depth)
        {
            _key = SerializedStateReader.Instance.ReadString();
            _value = SerializedStateReader.Instance.ReadString();
        }

        public virtual void Unity_RemapPPtrs(int depth)
        {
        }
    }

    [SerializeField]
    private List<CaseMapping> _caseMappings = new List<CaseMapping>();

    /// <summary>
    /// Built only by Init and null until then; lookups go through this dictionary, not through the
    /// list.
    /// </summary>
    private Dictionary<string, string> _assetsByLowerCasePath;

    public CaseSensitiveAssetsDictionary() { }

    protected internal CaseSensitiveAssetsDictionary(System.UIntPtr dummy) : base(dummy) { }

    public void Init()
    {
        _assetsByLowerCasePath = new Dictionary<string, string>();
        for ( int i = 0; i < _caseMappings.Count; i++ )
        {
            // Keys are used exactly as stored, so only keys already in lower case can match a
            // lookup; when two entries share a key, the later one wins.
            _assetsByLowerCasePath[_caseMappings[i].Key] = _caseMappings[i].Value;
        }
    }

    public string GetCaseSensitiveFilePath( string filePath )
    {
        string result = null;

        // For example, "UI/Menu.swf" is looked up as "ui/menu.swf"; string.ToLower without
        // arguments follows the current culture.
        if(!_assetsByLowerCasePath.TryGetValue(filePath.ToLower(), out result))
        {
            result = filePath;
        }

        return result;
    }

    public override void Unity_Serialize(int depth)
    {
        
        // Beyond depth 7 nothing is written, and Unity_Deserialize stops at the same depth, so the
        // two sides stay in step.
        if (depth > 7)
            return;
        if (_caseMappings == null)
        {
            SerializedStateWriter.Instance.WriteInt32(0);
        }
        else
        {
            SerializedStateWriter.Instance.WriteInt32(_caseMappings.Count);
            for (int i = 0; i < _caseMappings.Count; i++)
            {
                CaseMapping caseMapping;
                // A null entry is written as an empty mapping, so the number of records written
                // always equals the count written before them.
                if (_caseMappings[i] == null)
                    caseMapping = new CaseMapping();
                else
                    caseMapping = _caseMappings[i];
                caseMapping.Unity_Serialize(depth + 1);
            }

        }
        
    }
    public override void Unity_Deserialize(int depth)
    {
        
        if (depth > 7)
            return;
        // Replaces the whole list with a new one of the stored size; the lookup dictionary still
        // holds the old pairs until Init is called.
        int listSize = SerializedStateReader.Instance.ReadInt32();
        _caseMappings = new List<CaseMapping>(listSize);
        for (int i = 0; i < listSize; ++i)
        {
            CaseMapping caseMapping = new CaseMapping();
            caseMapping.Unity_Deserialize(depth + 1);
            _caseMappings.Add(caseMapping);
        }

    }
    public override void Unity_RemapPPtrs(int depth)
    {
        
        if (depth > 7)
            return;
        if (_caseMappings != null)
        {
            for (int i = 0; i < _caseMappings.Count; i++)
            {
                if (_caseMappings[i] != null)
                    _caseMappings[i].Unity_RemapPPtrs(depth + 1);
            }

        }
    }
}
