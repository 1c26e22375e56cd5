// Stand-in for the C runtime (strlen, strcpy_s, wcscpy_s, wcscpy, wcslen, wcscat, _wcsicmp, memset,
// new, delete, exit) and the Windows API basics (Sleep, GetLocalTime, GetLastError, CreateMutexW,
// CloseHandle), done with .NET. Also the handle table, last error and drive path mapping that the
// other Win32 stand-ins share.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

internal partial class Module1
{
    [ThreadStatic]
    private static uint winLastError;

    private static readonly Dictionary<int, object> winHandles = new Dictionary<int, object>();
    private static int winNextHandle = 1;

    private sealed class MutexLock
    {
        public string LockFile;
        public bool Owner;
    }

    // Handles are small integers so they fit the 32-bit slots of the records.
    private static unsafe void* AddHandle(object value)
    {
        lock (winHandles)
        {
            int id = winNextHandle++;
            winHandles[id] = value;
            return (void*)id;
        }
    }

    private static unsafe object GetHandle(void* handle)
    {
        lock (winHandles)
        {
            winHandles.TryGetValue((int)(long)handle, out object value);
            return value;
        }
    }

    private static unsafe object RemoveHandle(void* handle)
    {
        lock (winHandles)
        {
            int id = (int)(long)handle;
            if (winHandles.TryGetValue(id, out object value))
            {
                winHandles.Remove(id);
            }
            return value;
        }
    }

    // Win32 error code from an I/O exception (Mono keeps it in the HResult).
    private static void SetLastError(Exception e)
    {
        uint code = (uint)e.HResult;
        winLastError = (code >> 16) == 0x8007 ? code & 0xFFFF : e is FileNotFoundException ? 2u : e is DirectoryNotFoundException ? 3u : e is UnauthorizedAccessException ? 5u : 31u;
    }

    private static string DriveFolder(char letter)
    {
        string drives = Environment.GetEnvironmentVariable("NAVI_DRIVES") ?? "";
        foreach (string item in drives.Split(';'))
        {
            int eq = item.IndexOf('=');
            if (eq > 0 && item.Substring(0, eq).Trim().Equals(letter.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                return item.Substring(eq + 1).Trim();
            }
        }
        return null;
    }

    // "X:\rest" → the NAVI_DRIVES folder of X + "/rest"; other paths only get '/' for '\'.
    private static unsafe string NativePath(char* path)
    {
        if (path == null)
        {
            return null;
        }
        string text = new string(path).Replace('\\', '/');
        if (text.Length < 2 || text[1] != ':' || !char.IsLetter(text[0]))
        {
            return text;
        }
        string folder = DriveFolder(text[0]) ?? "/nonexistent-drive-" + char.ToUpperInvariant(text[0]);
        string rest = text.Substring(2).TrimStart('/');
        return rest.Length == 0 ? folder : folder.TrimEnd('/') + "/" + rest;
    }

    // Copies at most size-1 characters and a terminator; returns the count copied.
    private static unsafe uint CopyOut(string text, char* buffer, uint size)
    {
        if (buffer == null || size == 0)
        {
            return 0;
        }
        int count = (int)Math.Min((uint)text.Length, size - 1);
        for (int i = 0; i < count; i++)
        {
            buffer[i] = text[i];
        }
        buffer[count] = '\0';
        return (uint)count;
    }

    public static unsafe partial uint strlen(sbyte* text)
    {
        uint n = 0;
        while (text[n] != 0)
        {
            n++;
        }
        return n;
    }

    public static unsafe partial int strcpy_s(sbyte* dest, uint size, sbyte* source)
    {
        if (dest == null || source == null)
        {
            // Errors only return a code here; the C runtime calls the invalid parameter handler,
            // which by default ends the process.
            return 22;
        }
        uint len = strlen(source);
        if (len >= size)
        {
            if (size > 0)
            {
                dest[0] = 0;
            }
            return 34;
        }
        for (uint i = 0; i <= len; i++)
        {
            dest[i] = source[i];
        }
        return 0;
    }

    public static unsafe partial int wcscpy_s(char* dest, uint size, char* source)
    {
        if (dest == null || source == null)
        {
            return 22;
        }
        uint len = wcslen(source);
        if (len >= size)
        {
            if (size > 0)
            {
                dest[0] = '\0';
            }
            return 34;
        }
        for (uint i = 0; i <= len; i++)
        {
            dest[i] = source[i];
        }
        return 0;
    }

    public static unsafe partial char* wcscpy(char* dest, char* source)
    {
        char* p = dest;
        while ((*p++ = *source++) != '\0')
        {
        }
        return dest;
    }

    public static unsafe partial uint wcslen(char* text)
    {
        uint n = 0;
        while (text[n] != '\0')
        {
            n++;
        }
        return n;
    }

    public static unsafe partial char* wcscat(char* dest, char* source)
    {
        wcscpy(dest + wcslen(dest), source);
        return dest;
    }

    public static unsafe partial int _wcsicmp(char* first, char* second)
    {
        // Case is folded to upper case here, while _wcsicmp folds to lower, so '_' sorts the other
        // way against letters.
        return Math.Sign(string.Compare(new string(first), new string(second), StringComparison.OrdinalIgnoreCase));
    }

    public static unsafe partial void* memset(void* dest, int value, uint count)
    {
        byte* p = (byte*)dest;
        for (uint i = 0; i < count; i++)
        {
            p[i] = (byte)value;
        }
        return dest;
    }

    public static unsafe partial void* @new(uint size)
    {
        return (void*)Marshal.AllocHGlobal((IntPtr)(long)Math.Max(size, 1u));
    }

    public static unsafe partial void delete(void* pointer)
    {
        if (pointer != null)
        {
            Marshal.FreeHGlobal((IntPtr)pointer);
        }
    }

    public static partial void exit(int code)
    {
        Environment.Exit(code);
    }

    public static partial void Sleep(uint Milliseconds)
    {
        // A count above int.MaxValue, other than uint.MaxValue, turns negative and Thread.Sleep
        // throws; Windows waits that long.
        Thread.Sleep((int)Milliseconds);
    }

    public static partial uint GetLastError()
    {
        return winLastError;
    }

    public static unsafe partial void GetLocalTime(_SYSTEMTIME* systemTime)
    {
        DateTime now = DateTime.Now;
        systemTime->wYear = (ushort)now.Year;
        systemTime->wMonth = (ushort)now.Month;
        systemTime->wDayOfWeek = (ushort)now.DayOfWeek;
        systemTime->wDay = (ushort)now.Day;
        systemTime->wHour = (ushort)now.Hour;
        systemTime->wMinute = (ushort)now.Minute;
        systemTime->wSecond = (ushort)now.Second;
        systemTime->wMilliseconds = (ushort)now.Millisecond;
    }

    // Mono's named mutexes are per process, so a lock file naming the owner process marks the name.
    public static unsafe partial void* CreateMutexW(_SECURITY_ATTRIBUTES* attributes, int initialOwner, char* name)
    {
        MutexLock mutex = new MutexLock();
        winLastError = 0;
        if (name != null)
        {
            string file = new string(name);
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                file = file.Replace(c, '_');
            }
            mutex.LockFile = Path.Combine(Path.GetTempPath(), file + ".lock");
            int self = Process.GetCurrentProcess().Id;
            try
            {
                string owner = File.Exists(mutex.LockFile) ? File.ReadAllText(mutex.LockFile).Trim() : "";
                int pid;
                // A lock file naming this process is taken again without the already-exists error,
                // while Windows reports it within one process too; initialOwner is ignored.
                if (int.TryParse(owner.Split(' ')[0], out pid) && pid != self && owner == ProcessStamp(pid))
                {
                    winLastError = 183;
                }
                else
                {
                    File.WriteAllText(mutex.LockFile, ProcessStamp(self));
                    mutex.Owner = true;
                }
            }
            catch (Exception e)
            {
                SetLastError(e);
                return null;
            }
        }
        return AddHandle(mutex);
    }

    // A live process as "pid start-time", "" for an ended one. Mono's Process.HasExited can't tell
    // for a process it didn't start; Linux's /proc can, and its start time keeps a pid that a later
    // process took over from passing for the owner.
    private static string ProcessStamp(int pid)
    {
        try
        {
            if (Directory.Exists("/proc/self"))
            {
                string stat = File.ReadAllText("/proc/" + pid + "/stat");
                string[] fields = stat.Substring(stat.LastIndexOf(')') + 2).Split(' ');
                return fields[0] == "Z" ? "" : pid + " " + fields[19];
            }
            return Process.GetProcessById(pid).HasExited ? "" : pid.ToString();
        }
        catch (Exception)
        {
            return "";
        }
    }

    public static unsafe partial int CloseHandle(void* handle)
    {
        object value = RemoveHandle(handle);
        if (value == null)
        {
            winLastError = 6;
            return 0;
        }
        CloseObject(value);
        return 1;
    }

    private static void CloseObject(object value)
    {
        if (value is Stream stream)
        {
            stream.Dispose();
        }
        else if (value is InternetHandle internet)
        {
            internet.Close();
        }
        else if (value is MutexLock mutex && mutex.Owner)
        {
            try
            {
                if (File.ReadAllText(mutex.LockFile).Trim() == Process.GetCurrentProcess().Id.ToString())
                {
                    File.Delete(mutex.LockFile);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
