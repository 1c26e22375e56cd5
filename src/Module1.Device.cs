/*
 * Native-style helpers for the loader's phones, data versions, log, folders and downloads, working
 * on raw records by byte offset. Phones on USB drives are kept one per drive letter in a 26-slot
 * table that GetUDisk fills on first use and MoveUDisk empties. SetGoalPath and SaveGoalPath fill
 * or store a phone's model fields using device.ini in the program folder and navidevice.ini at the
 * phone's root. Versions move between each folder's ver.ini and a data entry's 20-byte fields, and
 * CompareVer ranks a server version against a phone version. CGDLoadDownLoad first resolves the
 * entry's url through CGDLoadSetWebLocation, then streams the body to a file and keeps the shared
 * CGDLoad record's state, running and progress fields current.
 */
using System;
using System.Runtime.InteropServices;
using NaviLoader;

/// <summary>
/// The native layer's device, data-version, log and download parts: records are raw memory at the
/// offsets that Records.cs lays out.
/// </summary>
internal partial class Module1
{
    internal static unsafe void* g_hAppMutex;
    internal static uint lasterrorU;
    /// <summary>
    /// A null log, or one whose path is empty, turns StrLog into a no-op.
    /// </summary>
    internal static unsafe CLog* g_pLog;
    /// <summary>
    /// The root data entry; FreeDataVer releases it together with its entry array.
    /// </summary>
    internal static unsafe tagGDDataVer* g_pstDataInfo;
    internal static long g_nPreSize;
    /// <summary>
    /// One slot per drive letter, A at index 0 through Z at index 25; a null slot means no phone
    /// object exists for that letter.
    /// </summary>
    static unsafe CUDisk*[] g_pUDisk = new CUDisk*[26];

    /// <summary>
    /// Appends "yyyy-MM-dd HH:mm:ss text" and a line break to the log file; 0 when no log is set.
    /// </summary>
    internal static unsafe int StrLog(sbyte* szText, int nFlag)
    {
        _SYSTEMTIME st;
        uint nWritten;
        if (g_pLog == null || *(char*)g_pLog == '\0' || szText == null)
        {
            // Returning 0 here lets callers log unconditionally before the log is set up.
            return 0;
        }
        GetLocalTime(&st);
        // Each field is zero-padded to a fixed width, and the trailing space separates the time
        // from the text.
        byte[] time = System.Text.Encoding.ASCII.GetBytes(String.Format("{0:D4}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2} ",
            st.wYear, st.wMonth, st.wDay, st.wHour, st.wMinute, st.wSecond));
        byte* szEnd = stackalloc byte[2];
        szEnd[0] = (byte)'\r';
        szEnd[1] = (byte)'\n';

        // GENERIC_WRITE with OPEN_ALWAYS creates the log when it is missing; read sharing lets
        // others view it while it is open.
        void* hFile = CreateFileW((char*)g_pLog, 0x40000000u, 1u, null, 4u, 128u, null);
        if ((nint)hFile == -1)
        {
            return 0;
        }
        // Moving to the end (FILE_END) makes every write an append rather than an overwrite of
        // earlier lines.
        SetFilePointer(hFile, 0, null, 2u);
        fixed (byte* pTime = time)
        {
            WriteFile(hFile, pTime, (uint)time.Length, &nWritten, null);
        }
        WriteFile(hFile, szText, strlen(szText), &nWritten, null);
        WriteFile(hFile, szEnd, 2u, &nWritten, null);
        // The handle is opened and closed on each call, so no handle stays open between log lines.
        CloseHandle(hFile);
        return 1;
    }

    /// <summary>
    /// The phone on drive cDisk, created on first use and kept until MoveUDisk.
    /// </summary>
    internal static unsafe CUDisk* GetUDisk([MarshalAs(UnmanagedType.U2)] char cDisk)
    {
        // Upper-casing makes 'e' and 'E' share slot 4; any character outside A to Z falls outside
        // 0..25 and returns null.
        int nIdx = Char.ToUpperInvariant(cDisk) - 'A';
        if (nIdx < 0 || nIdx >= 26)
        {
            return null;
        }
        if (g_pUDisk[nIdx] == null)
        {
            // 3168 bytes is the size of CUDisk; zeroing clears every model field and both byte
            // counters.
            CUDisk* pUDisk = (CUDisk*)@new(3168u);
            memset(pUDisk, 0, 3168u);
            char* szRoot = (char*)pUDisk;
            // The root becomes "X:\" for drive X, so the device paths built later by appending to
            // it (navidevice.ini, the model's Path) land on that drive.
            szRoot[0] = (char)('A' + nIdx);
            szRoot[1] = ':';
            szRoot[2] = '\\';
            *(char*)((nint)pUDisk + 3160) = szRoot[0];
            g_pUDisk[nIdx] = pUDisk;
        }
        return g_pUDisk[nIdx];
    }

    internal static unsafe void MoveUDisk([MarshalAs(UnmanagedType.U2)] char cDisk)
    {
        int nIdx = Char.ToUpperInvariant(cDisk) - 'A';
        if (nIdx < 0 || nIdx >= 26 || g_pUDisk[nIdx] == null)
        {
            return;
        }
        // Setting the slot back to null lets a later GetUDisk for the same letter build a fresh,
        // zeroed phone.
        delete(g_pUDisk[nIdx]);
        g_pUDisk[nIdx] = null;
    }

    /// <summary>
    /// Frees every phone in the table, one letter at a time.
    /// </summary>
    internal static void MoveAllUDisk()
    {
        for (char c = 'A'; c <= 'Z'; c++)
        {
            MoveUDisk(c);
        }
    }

    /// <summary>
    /// Reads the list [szSection] Count, 1..Count of device.ini into pDeviceIni; FreeDeviceIni frees it.
    /// </summary>
    internal static unsafe int ReadDeviceIni(tagDeviceIni* pDeviceIni, char* szSection)
    {
        CIni* pIni = stackalloc CIni[1];
        char* szKey = stackalloc char[16];
        char* szValue = stackalloc char[260];
        char* szEmpty = stackalloc char[1];

        *szEmpty = '\0';
        DeviceIniOpen(pIni);
        // The count comes back as read; when it is zero or negative, no array is made and the loop
        // is skipped.
        int nCount = CIniRead(pIni, szSection, Str("Count", szKey, 16), 0);
        *(int*)pDeviceIni = nCount;
        *(char***)((nint)pDeviceIni + 8) = nCount > 0 ? (char**)@new((uint)(nCount * sizeof(char*))) : null;
        for (int i = 0; i < nCount; i++)
        {
            // Keys are "1" to "Count"; a missing key falls back to the empty default and yields an
            // empty item string.
            CIniRead(pIni, szSection, Str((i + 1).ToString(), szKey, 16), szEmpty, szValue, 260);
            // The buffer holds the value's characters plus the terminator, at two bytes per char.
            char* szItem = (char*)@new((wcslen(szValue) + 1) * 2);
            wcscpy(szItem, szValue);
            (*(char***)((nint)pDeviceIni + 8))[i] = szItem;
        }
        return nCount;
    }

    /// <summary>
    /// Gives the device its model: the named one when device.ini knows it, else the one saved on the
    /// phone by SaveGoalPath. Returns 0 and leaves the model empty when neither is known.
    /// </summary>
    internal static unsafe int SetGoalPath(CDevice* pDevice, char* pszDeviceName, int nConfirmPath, int nConfirmDevice)
    {
        CIni* pIni = stackalloc CIni[1];
        char* szName = stackalloc char[130];
        char* szValue = stackalloc char[260];
        char* szKey = stackalloc char[16];

        // Clears everything from the model name to just before the byte counters, keeping the root
        // and the counters.
        memset((void*)((nint)pDevice + 520), 0, 3136u - 520u);
        szName[0] = '\0';
        // A name only counts when device.ini has a non-empty Path for it, so an unknown name falls
        // through to the saved one.
        if (pszDeviceName != null && GetDeviceValue(pszDeviceName, "Path", szValue) != 0)
        {
            wcscpy_s(szName, 130, pszDeviceName);
        }
        else
        {
            wcscpy(szValue, (char*)pDevice);
            wcscat(szValue, Str("navidevice.ini", szKey, 16));
            CIniSetPath(pIni, szValue);
            // "Device" and "Name" sit in separate halves of szKey because both must stay valid
            // during the one read.
            CIniRead(pIni, Str("Device", szKey, 16), Str("Name", szKey + 8, 8), Str("", szValue, 260), szName, 130);
            // A saved name that device.ini no longer knows leaves the model fields cleared and
            // returns 0.
            if (szName[0] == '\0' || GetDeviceValue(szName, "Path", szValue) == 0)
            {
                return 0;
            }
        }
        wcscpy((char*)((nint)pDevice + 520), szName);
        GetDeviceValue(szName, "Pixel", (char*)((nint)pDevice + 780));
        GetDeviceValue(szName, "System", (char*)((nint)pDevice + 908));
        GetDeviceValue(szName, "Engine", (char*)((nint)pDevice + 1556));
        GetDeviceValue(szName, "Path", szValue);
        // The data folder is the root followed by the model's Path, so a root of "E:\" and a Path
        // of "NaviData" give "E:\NaviData".
        wcscpy((char*)((nint)pDevice + 1036), (char*)pDevice);
        wcscat((char*)((nint)pDevice + 1036), szValue);
        return 1;
    }

    /// <summary>
    /// Saves the device's model in navidevice.ini at the phone's root; 0 when it has none.
    /// </summary>
    internal static unsafe int SaveGoalPath(CDevice* pDevice)
    {
        CIni* pIni = stackalloc CIni[1];
        char* szKey = stackalloc char[16];
        char* szPath = stackalloc char[260];

        // An empty model name means SetGoalPath never found a model, so nothing is written.
        if (*(char*)((nint)pDevice + 520) == '\0')
        {
            return 0;
        }
        wcscpy(szPath, (char*)pDevice);
        wcscat(szPath, Str("navidevice.ini", szKey, 16));
        CIniSetPath(pIni, szPath);
        // This writes the same section and key that SetGoalPath reads back when no name is given.
        CIniWrite(pIni, Str("Device", szKey, 16), Str("Name", szKey + 8, 8), (char*)((nint)pDevice + 520));
        return 1;
    }

    static unsafe void DeviceIniOpen(CIni* pIni)
    {
        CIniConstruct(pIni);
        // The fixed pointer is only valid inside this block, so the path is handed over before the
        // block ends.
        fixed (char* szPath = CGDeal.g_strAppPath + "\\device.ini")
        {
            CIniSetPath(pIni, szPath);
        }
    }

    /// <summary>
    /// device.ini [szDevice] strKey into szValue (260 chars); 0 when it is empty.
    /// </summary>
    static unsafe int GetDeviceValue(char* szDevice, string strKey, char* szValue)
    {
        CIni* pIni = stackalloc CIni[1];
        char* szEmpty = stackalloc char[1];
        szEmpty[0] = '\0';
        DeviceIniOpen(pIni);
        fixed (char* szKey = strKey)
        {
            // szValue must hold 260 chars; a missing key leaves it empty, which is what the 0
            // result reports.
            CIniRead(pIni, szDevice, szKey, szEmpty, szValue, 260);
        }
        return szValue[0] != '\0' ? 1 : 0;
    }

    /// <summary>
    /// Fills the caller's buffer and returns it, so a converted string can be passed straight into
    /// a call; the buffer must outlive that use.
    /// </summary>
    static unsafe char* Str(string str, char* szBuf, int nSize)
    {
        CStrDeal.StringToWchar(str, szBuf, nSize);
        return szBuf;
    }

    internal static unsafe void FreeDataVer()
    {
        tagGDDataVer* pDataInfo = g_pstDataInfo;
        if (pDataInfo == null)
        {
            return;
        }
        // The global is cleared before anything is freed, so it never points at freed memory.
        g_pstDataInfo = null;
        // The entries array at +1072 belongs to the root and is freed with it.
        if (*(void**)((nint)pDataInfo + 1072) != null)
        {
            delete(*(void**)((nint)pDataInfo + 1072));
        }
        delete(pDataInfo);
    }

    /// <summary>
    /// The entry's version in pszSubPath\ver.ini ([Ver] file=version) into szVer (20 bytes); empty
    /// when the folder has none.
    /// </summary>
    internal static unsafe int GetPCDataVer(char* pszSubPath, tagGDDataVer* pDataVer, sbyte* szVer)
    {
        CIni* pIni = stackalloc CIni[1];
        char* szPath = stackalloc char[260];
        char* szValue = stackalloc char[20];
        char* szKey = stackalloc char[8];

        OpenVerIni(pIni, pszSubPath, szPath);
        // The key is the entry's file name at +784, so every entry in a folder has its own line
        // under [Ver].
        CIniRead(pIni, Str("Ver", szKey, 8), (char*)((nint)pDataVer + 784), Str("", szKey + 4, 4), szValue, 20);
        *szVer = 0;
        // Each wide char is cut to its low byte, and at most 19 chars plus the terminator fit the
        // 20-byte field.
        int nLen = WideCharToAnsi(szValue, szVer, 20);
        return nLen > 0 ? 1 : 0;
    }

    internal static unsafe int GetPNDDataVer(CDevice* pDevice, char* pszPndPath, tagGDDataVer* pDataVer, sbyte* szVer)
    {
        // The phone's version is read the same way, from ver.ini in the given folder.
        return GetPCDataVer(pszPndPath, pDataVer, szVer);
    }

    /// <summary>
    /// Writes (szVer not null) or deletes the entry's key in pszSubPath\ver.ini.
    /// </summary>
    internal static unsafe void SetDataVer(char* pszSubPath, tagGDDataVer* pDataVer, sbyte* szVer)
    {
        CIni* pIni = stackalloc CIni[1];
        char* szPath = stackalloc char[260];
        char* szValue = stackalloc char[20];
        char* szKey = stackalloc char[8];

        OpenVerIni(pIni, pszSubPath, szPath);
        Str("Ver", szKey, 8);
        if (szVer == null)
        {
            CIniDeleteKey(pIni, szKey, (char*)((nint)pDataVer + 784));
            return;
        }
        int i;
        // At most 19 bytes are widened into the 20-char buffer; a longer version is cut to its
        // first 19.
        for (i = 0; i < 19 && szVer[i] != 0; i++)
        {
            szValue[i] = (char)szVer[i];
        }
        szValue[i] = '\0';
        CIniWrite(pIni, szKey, (char*)((nint)pDataVer + 784), szValue);
    }

    /// <summary>
    /// szPath is caller-owned and must hold 260 chars, since the CIni is pointed at it.
    /// </summary>
    static unsafe void OpenVerIni(CIni* pIni, char* pszSubPath, char* szPath)
    {
        char* szName = stackalloc char[10];
        CIniConstruct(pIni);
        wcscpy(szPath, pszSubPath);
        wcscat(szPath, Str("\\ver.ini", szName, 10));
        CIniSetPath(pIni, szPath);
    }

    static unsafe int WideCharToAnsi(char* szWide, sbyte* szAnsi, int nSize)
    {
        int i;
        // Copies at most nSize - 1 chars and returns the count, so an nSize of 20 yields at most
        // 19.
        for (i = 0; i < nSize - 1 && szWide[i] != '\0'; i++)
        {
            szAnsi[i] = (sbyte)szWide[i];
        }
        szAnsi[i] = 0;
        return i;
    }

    /// <summary>
    /// Compares dotted versions part by part: 0 the phone has none, 1 the same, 6 the phone's is
    /// newer, 2 the server's is newer.
    /// </summary>
    internal static unsafe int CompareVer(sbyte* szVer, sbyte* szPndVer)
    {
        // An empty phone version wins over every other case, so a missing copy never counts as
        // newer.
        if (*szPndVer == 0)
        {
            return 0;
        }
        // Parts are compared as whole numbers: "13.1.1012" against "13.1.9" matches 13 and 1, then
        // 1012 > 9 gives 2.
        while (*szVer != 0 || *szPndVer != 0)
        {
            long nVer = 0, nPndVer = 0;
            for (; *szVer >= '0' && *szVer <= '9'; szVer++)
            {
                nVer = nVer * 10 + (*szVer - '0');
            }
            for (; *szPndVer >= '0' && *szPndVer <= '9'; szPndVer++)
            {
                nPndVer = nPndVer * 10 + (*szPndVer - '0');
            }
            if (nVer != nPndVer)
            {
                // A part missing on one side counts as 0, so "1.2" and "1.2.0" compare as the same
                // and give 1.
                return nVer > nPndVer ? 2 : 6;
            }
            // Skipping every non-digit steps over the separator, whatever character it is.
            for (; *szVer != 0 && (*szVer < '0' || *szVer > '9'); szVer++)
            {
            }
            for (; *szPndVer != 0 && (*szPndVer < '0' || *szPndVer > '9'); szPndVer++)
            {
            }
        }
        return 1;
    }

    /// <summary>
    /// "V" and the version, the text lbl_DataVer shows; 0 for an empty version.
    /// </summary>
    internal static unsafe int GetMapVerInfo(sbyte* szVer, char* szInfo, int nLen)
    {
        int i;
        if (*szVer == 0 || nLen < 2)
        {
            return 0;
        }
        szInfo[0] = 'V';
        // The version is copied after the 'V' until it ends or the buffer is full: "13.1" with
        // nLen 4 gives "V13".
        for (i = 1; i < nLen - 1 && szVer[i - 1] != 0; i++)
        {
            szInfo[i] = (char)szVer[i - 1];
        }
        szInfo[i] = '\0';
        return 1;
    }

    /// <summary>
    /// The size of a file, or of all files under a folder.
    /// </summary>
    internal static unsafe long PcGetFileSize(char* szFolderName)
    {
        _WIN32_FIND_DATAW stFind;
        char* szPath = stackalloc char[520];
        long nSize = 0;

        uint uAttr = GetFileAttributesW(szFolderName);
        if (uAttr == uint.MaxValue)
        {
            return 0;
        }
        // 0x10 is the directory attribute; a plain file's 64-bit size is rebuilt from the two
        // 32-bit halves of its find record.
        if ((uAttr & 0x10u) == 0)
        {
            void* hFile = FindFirstFileW(szFolderName, &stFind);
            if ((nint)hFile == -1)
            {
                return 0;
            }
            FindClose(hFile);
            return ((long)stFind.nFileSizeHigh << 32) | stFind.nFileSizeLow;
        }
        wcscpy(szPath, szFolderName);
        // Chars from 500 on serve as scratch for the suffix, so paths must stay below 500 chars.
        wcscat(szPath, Str("\\*", szPath + 500, 4));
        void* hFind = FindFirstFileW(szPath, &stFind);
        if ((nint)hFind == -1)
        {
            return 0;
        }
        do
        {
            // Skipping "." and ".." keeps the recursion from revisiting the folder itself or its
            // parent.
            if (stFind.cFileName[0] == '.' && (stFind.cFileName[1] == '\0' || stFind.cFileName[1] == '.' && stFind.cFileName[2] == '\0'))
            {
                continue;
            }
            wcscpy(szPath, szFolderName);
            wcscat(szPath, Str("\\", szPath + 500, 4));
            wcscat(szPath, stFind.cFileName);
            nSize += PcGetFileSize(szPath);
        }
        while (FindNextFileW(hFind, &stFind) != 0);
        FindClose(hFind);
        return nSize;
    }

    internal static unsafe int PcGetFreeSpace(char* szDirectoryName, long* pnTotalMB, long* pnFreeMB)
    {
        _ULARGE_INTEGER uFree, uTotal, uTotalFree;
        if (GetDiskFreeSpaceExW(szDirectoryName, &uFree, &uTotal, &uTotalFree) == 0)
        {
            return 0;
        }
        *pnTotalMB = (long)(uTotal.QuadPart >> 20);
        *pnFreeMB = (long)(uFree.QuadPart >> 20);
        return 1;
    }

    /// <summary>
    /// Creates the folder and any missing parents; 1 when it exists afterwards.
    /// </summary>
    internal static unsafe int PcCreateFolder(char* szFolderName)
    {
        char* szParent = stackalloc char[520];
        if (szFolderName == null || szFolderName[0] == '\0')
        {
            return 0;
        }
        if (GetFileAttributesW(szFolderName) != uint.MaxValue)
        {
            return 1;
        }
        // Parents are created first, since CreateDirectory makes only the last level.
        if (PcGetParentFolder(szFolderName, szParent) != 0 && szParent[0] != '\0')
        {
            PcCreateFolder(szParent);
        }
        CreateDirectory(szFolderName, null);
        // The result is checked again, so a failed parent or create gives 0.
        return GetFileAttributesW(szFolderName) != uint.MaxValue ? 1 : 0;
    }

    /// <summary>
    /// Deletes the files of type szFileType ("*.*" when null) under the folder, then the folder
    /// when it is left empty.
    /// </summary>
    internal static unsafe int PcDeleteFolder(char* szFolderName, char* szFileType)
    {
        _WIN32_FIND_DATAW stFind;
        char* szPath = stackalloc char[520];
        char* szSep = stackalloc char[4];

        Str("\\", szSep, 4);
        wcscpy(szPath, szFolderName);
        wcscat(szPath, szSep);
        wcscat(szPath, szFileType != null ? szFileType : Str("*.*", szSep + 2, 2));
        // FindFirstFileW matches folders against the same pattern, so with a type filter only
        // subfolders whose names match it are entered.
        void* hFind = FindFirstFileW(szPath, &stFind);
        if ((nint)hFind != -1)
        {
            do
            {
                if (stFind.cFileName[0] == '.' && (stFind.cFileName[1] == '\0' || stFind.cFileName[1] == '.' && stFind.cFileName[2] == '\0'))
                {
                    continue;
                }
                wcscpy(szPath, szFolderName);
                wcscat(szPath, szSep);
                wcscat(szPath, stFind.cFileName);
                if ((stFind.dwFileAttributes & 0x10u) != 0)
                {
                    PcDeleteFolder(szPath, szFileType);
                }
                else
                {
                    PcDeleteFile(szPath);
                }
            }
            while (FindNextFileW(hFind, &stFind) != 0);
            FindClose(hFind);
        }
        // Removing a folder that still holds files fails quietly; the result is 1 whatever the
        // outcome.
        RemoveDirectoryW(szFolderName);
        return 1;
    }

    /// <summary>
    /// Resolves the entry's url against [WebUrl] MapData into the web location at +360.
    /// </summary>
    internal static unsafe int CGDLoadSetWebLocation(CGDLoad* self, char* szUrlPath)
    {
        Uri uri;
        // The url is resolved as a relative reference: a base ending in "/mapdata/" plus "a.dat"
        // gives ".../mapdata/a.dat", while a base without the final slash loses its last segment.
        // The area from +360 up to the state at +1392 holds 516 chars, so the result plus its
        // terminator must fit in it.
        if (szUrlPath == null || *szUrlPath == '\0' || !Uri.TryCreate(CWebGlobal.g_stWebUrl.MapData, UriKind.Absolute, out uri) ||
            !Uri.TryCreate(uri, new String(szUrlPath), out uri) || uri.AbsoluteUri.Length >= 516)
        {
            return 0;
        }
        fixed (char* szWebLoc = uri.AbsoluteUri)
        {
            wcscpy((char*)((nint)self + 360), szWebLoc);
        }
        return 1;
    }

    /// <summary>
    /// Downloads the entry's url into szFilePath, notifying the window after each block with the info
    /// text already set. State +1392 is 0 on success, 1 on failure; the partial file is deleted when
    /// the download fails or is cancelled. Returns 1 on success.
    /// </summary>
    internal static unsafe int CGDLoadDownLoad(CGDLoad* self, char* szUrlPath, char* szFilePath)
    {
        char* szWebLoc = (char*)((nint)self + 360);
        uint nStatus = 0, nLen = 4, nRead, nWritten;
        byte* buf = stackalloc byte[8192];
        void* hFile = (void*)-1;
        int bDone = 0;

        *(int*)((nint)self + 1392) = 0;
        *(int*)((nint)self + 1396) = 1;
        *(int*)((nint)self + 1400) = 0;
        if (CGDLoadSetWebLocation(self, szUrlPath) != 0)
        {
            Uri uri = new Uri(new String(szWebLoc));
            fixed (char* szHost = uri.Host, szObject = uri.PathAndQuery, szAgent = "NaviLoader", szVerb = "GET")
            {
                *(int*)((nint)self + 344) = (int)(nint)InternetOpenW(szAgent, 0u, null, null, 0u);
                *(int*)((nint)self + 348) = (int)(nint)InternetConnectW((void*)*(int*)((nint)self + 344), szHost, (ushort)uri.Port, null, null, 3u, 0u, 0u);
                *(int*)((nint)self + 352) = (int)(nint)HttpOpenRequestW((void*)*(int*)((nint)self + 348), szVerb, szObject, null, null, null, 0u, 0u);
            }
            void* hRequest = (void*)*(int*)((nint)self + 352);
            // Status is queried as a number; any answer other than 200 leaves hFile invalid, so
            // the loop is skipped and the download fails.
            if (hRequest != null && HttpSendRequestW(hRequest, null, 0u, null, 0u) != 0 &&
                HttpQueryInfoW(hRequest, 0x20000013u, &nStatus, &nLen, null) != 0 && nStatus == 200)
            {
                // CREATE_ALWAYS truncates an earlier copy, and share mode 0 keeps others out while
                // it is written.
                hFile = CreateFileW(szFilePath, 0x40000000u, 0u, null, 2u, 128u, null);
            }
            // Any non-zero cancel flag at +72 stops the loop before the next block, leaving bDone
            // at 0.
            while ((nint)hFile != -1 && *(int*)((nint)self + 72) == 0)
            {
                if (InternetReadFile(hRequest, buf, 8192u, &nRead) == 0)
                {
                    break;
                }
                // Only a zero-byte read, the end of the body, counts as success; a failed read
                // ends the loop with bDone still 0.
                if (nRead == 0)
                {
                    bDone = 1;
                    break;
                }
                WriteFile(hFile, buf, nRead, &nWritten, null);
                *(int*)((nint)self + 1400) += (int)nRead;
                CGDLoadNotify(self);
            }
        }
        // The file is closed before PcDeleteFile runs, since it was opened without sharing and
        // could not be deleted while open.
        if ((nint)hFile != -1)
        {
            CloseHandle(hFile);
        }
        CGDLoadCloseHandles(self);
        if (bDone == 0)
        {
            PcDeleteFile(szFilePath);
            *(int*)((nint)self + 1392) = 1;
        }
        *(int*)((nint)self + 1396) = 0;
        return bDone;
    }
}
