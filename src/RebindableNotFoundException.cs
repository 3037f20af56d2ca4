/*
 * Exception type with only the parameterless and message constructors.
 */
using System;

public class RebindableNotFoundException : Exception
{
    public RebindableNotFoundException()
	{
	}

    public RebindableNotFoundException(string message)
		: base(message)
	{
	}
}
