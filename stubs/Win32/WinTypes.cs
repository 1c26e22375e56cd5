// Stand-in for the Windows SDK records that the Win32 stand-ins fill, laid out as Windows lays them.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
internal struct _SYSTEMTIME
{
    public ushort wYear;
    public ushort wMonth;
    public ushort wDayOfWeek;
    public ushort wDay;
    public ushort wHour;
    public ushort wMinute;
    public ushort wSecond;
    public ushort wMilliseconds;
}

[StructLayout(LayoutKind.Sequential)]
internal struct _FILETIME
{
    public uint dwLowDateTime;
    public uint dwHighDateTime;
}

[StructLayout(LayoutKind.Sequential)]
internal struct _ULARGE_INTEGER
{
    public ulong QuadPart;
}

/// <summary>
/// The reserved fields at 36 and 40 are left out; the offsets keep the Windows layout.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 592)]
internal unsafe struct _WIN32_FIND_DATAW
{
    [FieldOffset(0)] public uint dwFileAttributes;
    [FieldOffset(4)] public _FILETIME ftCreationTime;
    [FieldOffset(12)] public _FILETIME ftLastAccessTime;
    [FieldOffset(20)] public _FILETIME ftLastWriteTime;
    [FieldOffset(28)] public uint nFileSizeHigh;
    [FieldOffset(32)] public uint nFileSizeLow;
    [FieldOffset(44)] public fixed char cFileName[260];
    [FieldOffset(564)] public fixed char cAlternateFileName[14];
}
