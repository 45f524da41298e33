/*
 * Creates SOLVEDEXWebRequest objects from a verb and a URL string.
 */
using UnityEngine;

public class SOLVEDEXWebRequestFactory : IWebRequestFactory
{
	public IWebRequest Create (string verb, string command)
	{
		return new SOLVEDEXWebRequest(verb, command);
	}
}
