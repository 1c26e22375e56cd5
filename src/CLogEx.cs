/*
 * Converts managed text into a temporary ANSI buffer in unmanaged memory, passes the pointer to
 * Module1.StrLog, then frees the buffer. LogException does the same with an exception's message,
 * and both methods return 1 in every case.
 */
using System;

using System.Runtime.InteropServices;

class CLogEx
{		
    public CLogEx()
    {
    }
    static unsafe public int LogString(String str)
	{
		sbyte * strSource = null;
		IntPtr ip;
		int nRet;

		ip = Marshal.StringToHGlobalAnsi( str );
		strSource = (sbyte *)ip.ToPointer();

        Module1.StrLog(strSource, 0);

		IntPtr p = new IntPtr( strSource );
		Marshal.FreeHGlobal( p );

		nRet = 1;
		return nRet;
	}
    static unsafe public int LogException( System.Exception e )
	{
		sbyte * strSource = null;
		IntPtr ip;
		int nRet;

        // Only one level down is checked: when an inner exception exists, its message is logged
        // and the outer message is not.
        if (e.InnerException != null)
        {
            ip = Marshal.StringToHGlobalAnsi(e.InnerException.Message);
            strSource = (sbyte*)ip.ToPointer();
        }
        else
        {
            ip = Marshal.StringToHGlobalAnsi(e.Message);
            strSource = (sbyte*)ip.ToPointer();
        }

        Module1.StrLog( strSource, 0 );

		IntPtr p = new IntPtr( strSource );
		Marshal.FreeHGlobal( p );

		nRet = 1;
		return nRet;
	}
}
