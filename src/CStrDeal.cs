/*
 * Copies a managed string into a fixed-size buffer that the caller supplies. The string is first
 * marshalled to a temporary unmanaged copy (UTF-16 for the wide variants, ANSI for StringToChar),
 * then copied with the secure C runtime copy routines, and the temporary is freed. StringContain
 * stands apart and counts how often one character occurs.
 */
using System;

using System.Runtime.InteropServices; 


class CStrDeal
{		
    public CStrDeal()
    {
    }
    static unsafe public int StringToTCHAR( String str, char *pszDest, int nDestSize )
	{
		char * strSource = null;
		IntPtr ip;
		int nRet;

		ip = Marshal.StringToHGlobalUni( str );
		strSource = (char *)ip.ToPointer();

		// wcscpy_s takes nDestSize as the destination capacity in characters, not bytes.
		Module1.wcscpy_s( pszDest, (uint)nDestSize, strSource );

		IntPtr p = new IntPtr( strSource );
		Marshal.FreeHGlobal( p );

		nRet = 1;
		return nRet;
	}

    static unsafe public int StringToChar(String str, sbyte* pszDest, int nDestSize)
    {
        sbyte *strSource = null;
        IntPtr ip;
        int nRet;

        ip = Marshal.StringToHGlobalAnsi(str);
        strSource = (sbyte *)ip.ToPointer();

        // Here nDestSize counts bytes of the ANSI buffer, so a character that needs a multibyte
        // encoding takes more than one slot.
        Module1.strcpy_s(pszDest, (uint)nDestSize, strSource);

        IntPtr p = new IntPtr(strSource);
        Marshal.FreeHGlobal(p);

        nRet = 1;
        return nRet;
    }
    static unsafe public int StringToWchar(String str, char* pszDest, int nDestSize)
    {
        char* strSource = null;
        IntPtr ip;
        int nRet;

        ip = Marshal.StringToHGlobalUni(str);
        strSource = (char*)ip.ToPointer();

        Module1.wcscpy_s(pszDest, (uint)nDestSize, strSource);

        IntPtr p = new IntPtr(strSource);
        Marshal.FreeHGlobal(p);

        nRet = 1;
        return nRet;
    }

    /// <summary>
    /// Returns 0 for null as well as for no match; for example "a,b,c" with ',' gives 2.
    /// </summary>
    static public int StringContain(String str, [MarshalAs(UnmanagedType.U2)] char cLetter)
    {
        int i, sum;

        if (str == null)
            return 0;

        sum = 0;
        for (i = 0; i < str.Length; i++)
        {
            if (str[i] == cLetter)
            {
                sum++;
            }
        }
        return sum;
    }
}
