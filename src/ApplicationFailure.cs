/*
 * An exception type that carries no message or data of its own.
 */
using System;

public sealed class ApplicationFailure : System.Exception
{
	public ApplicationFailure()
	{
	}
}
