using System.Runtime.InteropServices;

/// <summary>
/// One map data entry, 1136 bytes. The root (g_pstDataInfo, type 0) keeps the server's newest
/// version and the flat array of entries; a province or municipality is type 1, a city under a
/// province type 2. nDataState is CompareVer's answer, nSelSt the selection per list (0 download,
/// 1 restore/delete; 0 none, 1 all, 2 part).
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 1136)]
internal unsafe struct tagGDDataVer
{
    [FieldOffset(0)] public fixed char chName[130];
    [FieldOffset(260)] public int nType;
    [FieldOffset(264)] public fixed char szUrl[260];
    [FieldOffset(784)] public fixed char szFile[130];
    [FieldOffset(1044)] public fixed sbyte szVer[20];
    [FieldOffset(1064)] public long nSize;
    [FieldOffset(1072)] public tagGDDataVer* pstSub;
    [FieldOffset(1080)] public int nSubCnt;
    [FieldOffset(1084)] public fixed sbyte szPcVer[20];
    [FieldOffset(1104)] public fixed sbyte szPndVer[20];
    [FieldOffset(1124)] public int nDataState;
    [FieldOffset(1128)] public fixed int nSelSt[2];
}

/// <summary>
/// An ini file: the object is its path.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 520)]
internal unsafe struct CIni
{
    [FieldOffset(0)] public fixed char szPath[260];
}

/// <summary>
/// The log file: the object is its path.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 520)]
internal unsafe struct CLog
{
    [FieldOffset(0)] public fixed char szPath[260];
}

/// <summary>
/// A phone: its root, its model from device.ini and the model's data folder on it. +3136 and +3144
/// count the bytes copied (files done, current file), +3152 asks a running operation to stop.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 3160)]
internal unsafe struct CDevice
{
    [FieldOffset(0)] public fixed char szRoot[260];
    [FieldOffset(520)] public fixed char szDevice[130];
    [FieldOffset(780)] public fixed char szPixel[64];
    [FieldOffset(908)] public fixed char szSystem[64];
    [FieldOffset(1036)] public fixed char szPath[260];
    [FieldOffset(1556)] public fixed char szEngine[64];
    [FieldOffset(3136)] public long nDoneSize;
    [FieldOffset(3144)] public long nCurSize;
    [FieldOffset(3152)] public int bStop;
}

/// <summary>
/// A phone reached as a USB disk: a CDevice for one drive letter.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 3168)]
internal unsafe struct CUDisk
{
    [FieldOffset(0)] public CDevice stDevice;
    [FieldOffset(3160)] public char cDisk;
}

/// <summary>
/// A list read from device.ini: the count at +0 and the new'ed array of new'ed strings at +8.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 16)]
internal unsafe struct tagDeviceIni
{
    [FieldOffset(0)] public int nCount;
    [FieldOffset(8)] public char** pszItems;
}

/// <summary>
/// One download or copy: window +0, message +4, info text +8 (32 chars), cancel +72, show +76,
/// internet handles +344/+348/+352, web location +360, state +1392, running +1396, progress +1400.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 1408)]
internal struct CGDLoad
{
}
