// Stand-in for the Windows file, folder and drive functions: CreateFileW, WriteFile, SetFilePointer,
// Get/SetFileAttributesW, DeleteFileW, CopyFileW, Create/RemoveDirectoryW, FindFirstFileW,
// FindNextFileW, FindClose, GetDiskFreeSpaceExW, GetLogicalDrives, GetDriveTypeW and
// GetVolumeInformationW, done with System.IO. Drive letters are the NAVI_DRIVES folders (removable).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

internal partial class Module1
{
    /// <summary>
    /// Each Win32 file call is answered through System.IO on the path NativePath gives, and its
    /// failures set winLastError. FindFirstFileW collects every matching name into a FindState
    /// behind a handle from AddHandle, and FindNextFileW then hands those names out one by one,
    /// using Next.
    /// </summary>
    private sealed class FindState
    {
        public List<string> Names = new List<string>();
        public List<string> Paths = new List<string>();
        public int Next;
    }

    public static unsafe partial void* CreateFileW(char* fileName, uint desiredAccess, uint shareMode, _SECURITY_ATTRIBUTES* attributes, uint creationDisposition, uint flagsAndAttributes, void* templateFile)
    {
        string path = NativePath(fileName);
        // Only the two GENERIC bits count here. flagsAndAttributes, templateFile and the security
        // attributes are ignored, so FILE_FLAG_ options and creation attributes take no effect,
        // unlike Windows.
        FileAccess access = (desiredAccess & 0x40000000) == 0 ? FileAccess.Read : (desiredAccess & 0x80000000) == 0 ? FileAccess.Write : FileAccess.ReadWrite;
        FileMode[] modes = { FileMode.CreateNew, FileMode.Create, FileMode.Open, FileMode.OpenOrCreate, FileMode.Truncate };
        if (path == null || creationDisposition < 1 || creationDisposition > 5)
        {
            winLastError = 87;
            return (void*)-1;
        }
        try
        {
            bool existed = File.Exists(path);
            FileMode mode = modes[creationDisposition - 1];
            if (access == FileAccess.Read && mode != FileMode.Open && mode != FileMode.OpenOrCreate)
            {
                // .NET refuses to create or truncate without write access; Windows allows it.
                new FileStream(path, mode, FileAccess.Write, FileShare.ReadWrite).Dispose();
                mode = FileMode.Open;
            }
            // shareMode is ignored: the stream always shares read and write, so a share mode of 0
            // does not lock out other openers as it does on Windows.
            FileStream stream = new FileStream(path, mode, access, FileShare.ReadWrite);
            winLastError = existed && (creationDisposition == 2 || creationDisposition == 4) ? 183u : 0u;
            return AddHandle(stream);
        }
        catch (Exception e)
        {
            SetLastError(e);
            return (void*)-1;
        }
    }

    public static unsafe partial int WriteFile(void* file, void* buffer, uint bytesToWrite, uint* bytesWritten, _OVERLAPPED* overlapped)
    {
        if (bytesWritten != null)
        {
            *bytesWritten = 0;
        }
        if (!(GetHandle(file) is FileStream stream))
        {
            winLastError = 6;
            return 0;
        }
        try
        {
            byte[] data = new byte[bytesToWrite];
            Marshal.Copy((IntPtr)buffer, data, 0, data.Length);
            stream.Write(data, 0, data.Length);
            // Every write is flushed and overlapped is ignored, so each call is synchronous and
            // reaches the file before it returns.
            stream.Flush();
            if (bytesWritten != null)
            {
                *bytesWritten = bytesToWrite;
            }
            return 1;
        }
        catch (Exception e)
        {
            SetLastError(e);
            return 0;
        }
    }

    public static unsafe partial uint SetFilePointer(void* file, int distance, int* distanceHigh, uint moveMethod)
    {
        if (!(GetHandle(file) is FileStream stream) || moveMethod > 2)
        {
            winLastError = 6;
            return uint.MaxValue;
        }
        long offset = distanceHigh == null ? distance : ((long)*distanceHigh << 32) | (uint)distance;
        try
        {
            long position = stream.Seek(offset, (SeekOrigin)moveMethod);
            if (distanceHigh != null)
            {
                *distanceHigh = (int)(position >> 32);
            }
            winLastError = 0;
            return (uint)position;
        }
        catch (Exception)
        {
            winLastError = 131;
            return uint.MaxValue;
        }
    }

    private static uint AttributesOf(string path)
    {
        if (Directory.Exists(path))
        {
            return 0x10;
        }
        if (File.Exists(path))
        {
            // Only the folder, archive and read-only bits are reported, and archive is set on
            // every file. Windows also gives hidden, system and other bits, and clears archive
            // where it is not set.
            return new FileInfo(path).IsReadOnly ? 0x21u : 0x20u;
        }
        return uint.MaxValue;
    }

    public static unsafe partial uint GetFileAttributesW(char* fileName)
    {
        uint attributes = AttributesOf(NativePath(fileName));
        if (attributes == uint.MaxValue)
        {
            winLastError = 2;
        }
        return attributes;
    }

    public static unsafe partial int SetFileAttributesW(char* fileName, uint dwFileAttributes)
    {
        string path = NativePath(fileName);
        try
        {
            if (File.Exists(path))
            {
                // Only the read-only bit of dwFileAttributes is applied, and a folder takes no
                // change but still reports success. Windows would also set hidden, system or
                // archive.
                new FileInfo(path).IsReadOnly = (dwFileAttributes & 1) != 0;
                return 1;
            }
            if (Directory.Exists(path))
            {
                return 1;
            }
            winLastError = 2;
        }
        catch (Exception e)
        {
            SetLastError(e);
        }
        return 0;
    }

    public static unsafe partial int DeleteFileW(char* fileName)
    {
        string path = NativePath(fileName);
        uint attributes = AttributesOf(path);
        // Like Windows: no such file, a folder or a read-only file is not deleted.
        if (attributes != 0x20)
        {
            winLastError = attributes == uint.MaxValue ? 2u : 5u;
            return 0;
        }
        try
        {
            File.Delete(path);
            return 1;
        }
        catch (Exception e)
        {
            SetLastError(e);
            return 0;
        }
    }

    public static unsafe partial int CopyFileW(char* existingFileName, char* newFileName, int bFailIfExists)
    {
        try
        {
            File.Copy(NativePath(existingFileName), NativePath(newFileName), bFailIfExists == 0);
            return 1;
        }
        catch (Exception e)
        {
            SetLastError(e);
            return 0;
        }
    }

    public static unsafe partial int CreateDirectoryW(char* pathName, _SECURITY_ATTRIBUTES* attributes)
    {
        string path = NativePath(pathName)?.TrimEnd('/');
        if (string.IsNullOrEmpty(path) || AttributesOf(path) != uint.MaxValue)
        {
            winLastError = 183;
            return 0;
        }
        string parent = Path.GetDirectoryName(Path.GetFullPath(path));
        if (parent != null && !Directory.Exists(parent))
        {
            winLastError = 3;
            return 0;
        }
        try
        {
            Directory.CreateDirectory(path);
            return 1;
        }
        catch (Exception e)
        {
            SetLastError(e);
            return 0;
        }
    }

    public static unsafe partial int RemoveDirectoryW(char* pathName)
    {
        string path = NativePath(pathName);
        if (!Directory.Exists(path))
        {
            winLastError = 2;
            return 0;
        }
        if (Directory.GetFileSystemEntries(path).Length != 0)
        {
            winLastError = 145;
            return 0;
        }
        try
        {
            Directory.Delete(path, false);
            return 1;
        }
        catch (Exception e)
        {
            SetLastError(e);
            return 0;
        }
    }

    private static unsafe void FillFindData(FindState state, _WIN32_FIND_DATAW* data)
    {
        string path = state.Paths[state.Next];
        uint attributes = AttributesOf(path);
        FileInfo file = new FileInfo(path);
        long size = file.Exists ? file.Length : 0;
        long time = (attributes == 0x10 ? Directory.GetLastWriteTimeUtc(path) : file.LastWriteTimeUtc).ToFileTimeUtc();
        // Only the attributes, size, last write time and long name are filled in. Creation and
        // last access times and the short name stay zero, whereas Windows fills them.
        memset(data, 0, (uint)sizeof(_WIN32_FIND_DATAW));
        data->dwFileAttributes = attributes == uint.MaxValue ? 0x20 : attributes;
        data->nFileSizeHigh = (uint)(size >> 32);
        data->nFileSizeLow = (uint)size;
        data->ftLastWriteTime.dwLowDateTime = (uint)time;
        data->ftLastWriteTime.dwHighDateTime = (uint)(time >> 32);
        CopyOut(state.Names[state.Next++], data->cFileName, 260);
    }

    public static unsafe partial void* FindFirstFileW(char* fileName, _WIN32_FIND_DATAW* findData)
    {
        string pattern = NativePath(fileName);
        string folder = pattern == null ? null : Path.GetDirectoryName(pattern);
        if (folder == "")
        {
            folder = ".";
        }
        if (folder == null || !Directory.Exists(folder))
        {
            winLastError = 3;
            return (void*)-1;
        }
        string mask = Path.GetFileName(pattern);
        FindState state = new FindState();
        // Windows lists "." and ".." in a folder, but not at a drive's root.
        bool driveRoot = Regex.IsMatch(new string(fileName), @"^[A-Za-z]:[\\/]?[^\\/]*$");
        if ((mask == "*" || mask == "*.*") && !driveRoot)
        {
            state.Names.AddRange(new[] { ".", ".." });
            state.Paths.AddRange(new[] { folder, Path.Combine(folder, "..") });
        }
        string regex = "^" + Regex.Escape(mask == "*.*" ? "*" : mask).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
        try
        {
            string[] entries = Directory.GetFileSystemEntries(folder);
            Array.Sort(entries, StringComparer.OrdinalIgnoreCase);
            foreach (string path in entries)
            {
                string name = Path.GetFileName(path);
                if (Regex.IsMatch(name, regex, RegexOptions.IgnoreCase | RegexOptions.Singleline))
                {
                    state.Names.Add(name);
                    state.Paths.Add(path);
                }
            }
        }
        catch (Exception e)
        {
            SetLastError(e);
            return (void*)-1;
        }
        if (state.Names.Count == 0)
        {
            winLastError = 2;
            return (void*)-1;
        }
        FillFindData(state, findData);
        winLastError = 0;
        return AddHandle(state);
    }

    public static unsafe partial int FindNextFileW(void* findHandle, _WIN32_FIND_DATAW* findData)
    {
        if (!(GetHandle(findHandle) is FindState state))
        {
            winLastError = 6;
            return 0;
        }
        if (state.Next >= state.Names.Count)
        {
            winLastError = 18;
            return 0;
        }
        FillFindData(state, findData);
        return 1;
    }

    public static unsafe partial int FindClose(void* findHandle)
    {
        return CloseHandle(findHandle);
    }

    public static unsafe partial int GetDiskFreeSpaceExW(char* lpDirectoryName, _ULARGE_INTEGER* freeBytesAvailable, _ULARGE_INTEGER* totalBytes, _ULARGE_INTEGER* totalFreeBytes)
    {
        string path = lpDirectoryName == null ? Directory.GetCurrentDirectory() : NativePath(lpDirectoryName);
        if (!Directory.Exists(path))
        {
            winLastError = 3;
            return 0;
        }
        string full = Path.GetFullPath(path).TrimEnd('/') + "/";
        DriveInfo best = null;
        int bestLength = -1;
        foreach (DriveInfo drive in DriveInfo.GetDrives())
        {
            string root = drive.RootDirectory.FullName.TrimEnd('/') + "/";
            if (full.StartsWith(root, StringComparison.Ordinal) && root.Length > bestLength)
            {
                best = drive;
                bestLength = root.Length;
            }
        }
        try
        {
            if (freeBytesAvailable != null)
            {
                freeBytesAvailable->QuadPart = (ulong)best.AvailableFreeSpace;
            }
            if (totalBytes != null)
            {
                totalBytes->QuadPart = (ulong)best.TotalSize;
            }
            if (totalFreeBytes != null)
            {
                totalFreeBytes->QuadPart = (ulong)best.TotalFreeSpace;
            }
            return 1;
        }
        catch (Exception e)
        {
            SetLastError(e);
            return 0;
        }
    }

    private static unsafe string DriveOfRoot(char* rootPath)
    {
        if (rootPath == null || rootPath[0] == '\0' || rootPath[1] != ':')
        {
            return null;
        }
        string folder = DriveFolder(rootPath[0]);
        return folder != null && Directory.Exists(folder) ? folder : null;
    }

    internal static uint GetLogicalDrives()
    {
        uint mask = 0;
        for (char letter = 'A'; letter <= 'Z'; letter++)
        {
            string folder = DriveFolder(letter);
            if (folder != null && Directory.Exists(folder))
            {
                mask |= 1u << (letter - 'A');
            }
        }
        return mask;
    }

    public static unsafe partial uint GetDriveTypeW(char* rootPath)
    {
        // A letter backed by an existing folder is DRIVE_REMOVABLE (2), and anything else,
        // including a null root, is DRIVE_NO_ROOT_DIR (1). Windows reports fixed, network or
        // optical types and treats a null root as the current directory's root.
        return DriveOfRoot(rootPath) != null ? 2u : 1u;
    }

    public static unsafe partial int GetVolumeInformationW(char* rootPath, char* volumeName, uint volumeNameSize, uint* serialNumber, uint* maxComponentLength, uint* fileSystemFlags, char* fileSystemName, uint fileSystemNameSize)
    {
        string folder = DriveOfRoot(rootPath);
        if (folder == null)
        {
            winLastError = 3;
            return 0;
        }
        // The label is the folder's name, the file system is always FAT32, and the serial number
        // and flags are 0. These replace the real volume's values that Windows returns.
        CopyOut(Path.GetFileName(folder.TrimEnd('/')), volumeName, volumeNameSize);
        CopyOut("FAT32", fileSystemName, fileSystemNameSize);
        if (serialNumber != null)
        {
            *serialNumber = 0;
        }
        if (maxComponentLength != null)
        {
            *maxComponentLength = 255;
        }
        if (fileSystemFlags != null)
        {
            *fileSystemFlags = 0;
        }
        return 1;
    }
}
