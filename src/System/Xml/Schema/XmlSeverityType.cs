/*
 * Separates reported schema issues into two severity levels: error and warning.
 */
namespace System.Xml.Schema {
	public enum XmlSeverityType
	{
	    Error,
	    Warning
	}
}
