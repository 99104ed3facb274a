/*
 * Exception raised for an invalid remote device description; ToString shows a fixed prefix plus
 * the message, leaving out the stack trace.
 */
using System;

public class InvalidRemoteDeviceDecriptionException : Exception
{
	public InvalidRemoteDeviceDecriptionException(string message) : base(message){}
	public InvalidRemoteDeviceDecriptionException(string message, Exception innerException) : base(message, innerException){}
	
	public override string ToString ()
	{
		return string.Format ("Invalid Remote Device Description: {0}", this.Message);
	}
}
