/*
 * Names three validity outcomes for schema checking: not known, valid, invalid.
 */
namespace System.Xml.Schema {
	public enum XmlSchemaValidity
	{
	    NotKnown,
	    Valid,
	    Invalid
	}
}
