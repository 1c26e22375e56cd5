/*
 * Exception that carries its text in the public msg field.
 */
using System;

public class MyException : Exception
{
	public string msg;

	public MyException( string str )
	{
		msg = str;
	}
}
