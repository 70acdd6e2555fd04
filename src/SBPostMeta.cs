/*
 * Provides one static string method, which returns String.Empty without reading any state.
 */
using System;

public class SBPostMeta
{
	public SBPostMeta ()
	{
		
	}

	public static String metaPost()
	{
		return String.Empty;
	}
}
