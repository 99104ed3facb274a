/*
 * Lists three newline handling modes: replace, entitize or none.
 */
namespace WinRTLegacy.Xml {
	public enum NewLineHandling
	{
	    Replace,
	    Entitize,
	    None
	}
}
