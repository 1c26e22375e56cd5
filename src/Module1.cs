/*
 * Combines the startup and shutdown bookkeeping of a mixed native and managed module with native
 * entry points and helpers that work on structures reached through raw byte offsets. Load steps
 * record progress in process-wide fields, count entered app domains, and keep a failure message in
 * a GcRoot (a GCHandle whose value sits in native memory), so a load exception can name the stage
 * that failed. A reference-counted lock object must exist before the at-exit lists are allocated.
 * The rest holds INI and log wrappers, byte-string parsers, a ZIP reader built on LUFILE streams
 * over a Windows file handle or a memory block, HZIP handle functions that check a tag of 1 before
 * forwarding to TUnzip, arrays of 1136-byte tagGDDataVer records, and CGDLoad, CDevice and CUDisk
 * helpers. Every offset used here must match the native layout exactly, since nothing checks it.
 */
using CrtImplementationDetails;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;

internal partial class Module1
{
    /// <summary>
    /// FixedAddressValueType gives each of these fields one process-wide address, so native code
    /// and every app domain read and write the same value. This one is set to 1 by DomainUnload
    /// through Interlocked.Exchange, which makes the unload body run once; ResetUnloadHandled puts
    /// it back to 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int unloadHandled;

    /// <summary>
    /// Progress marker for the native startup phase; the only code shown that touches it is
    /// ResetNativeState.
    /// </summary>
    [FixedAddressValueType]
    internal static Progress.State nativeState;

    [FixedAddressValueType]
    internal static bool vtablesInitialized;

    [FixedAddressValueType]
    internal static Progress.State vtablesState;

    /// <summary>
    /// DomainUnload does nothing while this is 0, so an unload event that arrives before the domain
    /// was entered is ignored.
    /// </summary>
    [FixedAddressValueType]
    internal static int domainEntered;

    [FixedAddressValueType]
    internal static Progress.State processState;

    [FixedAddressValueType]
    internal static Progress.State appDomainState;

    /// <summary>
    /// Capacity of the app-domain exit list in entries; _initatexit_app_domain sets it to 32, which
    /// fills the 128-byte block when each function pointer takes four bytes.
    /// </summary>
    [FixedAddressValueType]
    internal static uint __exit_list_size_app_domain;

    /// <summary>
    /// Start of the app-domain exit list, stored in the encoded form returned by _encode_pointer
    /// rather than as a plain address.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitbegin_app_domain;

    /// <summary>
    /// End of the used part of the list; it starts equal to the begin pointer, which means the list
    /// is empty.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitend_app_domain;

    /// <summary>
    /// Raw GCHandle value for the lock object; null means no handle is stored, and GetLockHandle
    /// turns a non-null value back into a GCHandle.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe void* lockHandle;

    /// <summary>
    /// Number of outstanding lock references; AddLockReference raises it and RemoveLockReference or
    /// ReleaseLockReference lower it, and DestroyLock runs when it returns to zero.
    /// </summary>
    [FixedAddressValueType]
    internal static int lockRefCount;

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    public static extern unsafe void* _getFiberPtrId();

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void _amsg_exit(int code);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    public static extern void __security_init_cookie();

    [SuppressUnmanagedCodeSecurity]
    public static partial void Sleep(uint Milliseconds);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void ThrowModuleLoadException(string message, Exception managedException);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void ThrowModuleLoadException(string message);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void AbortModuleLoad();

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void ReportCleanupException(Exception managedException, Exception cleanupException);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void RegisterModuleUninitializer(EventHandler value);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void _cexit();

    /// <summary>
    /// The exit-list heads pass through this before they are stored, so code reading them must
    /// decode them with _decode_pointer first.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* _encode_pointer(void* pointer);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* _decode_pointer(void* pointer);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* _encoded_null();

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* exceptionPointers);

    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial int PostMessageW(HWND__* hWnd, uint msg, uint wParam, int lParam);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* GetPropW(HWND__* hWnd, char* name);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int IsWindow(HWND__* hWnd);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe HWND__* GetDesktopWindow();

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe HWND__* GetWindow(HWND__* hWnd, uint command);

    [SuppressUnmanagedCodeSecurity]
    public static partial uint GetLastError();

    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial void* CreateMutexW(_SECURITY_ATTRIBUTES* attributes, int initialOwner, char* name);

    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial int CloseHandle(void* handle);

    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial int FlashWindow(HWND__* hWnd, int invert);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void __CxxUnregisterExceptionObject(void* exceptionObject, int result);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int __CxxQueryExceptionSize();

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int __CxxDetectRethrow(void* exceptionPointers);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int __CxxRegisterExceptionObject(void* exceptionPointers, void* storage);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int __CxxExceptionFilter(void* exceptionPointers, void* type, int adjectives, void* buffer);

    /// <summary>
    /// FreeDeviceIni uses this to clear the 12-byte header of a tagDeviceIni before it frees the
    /// strings it read out of it.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial void* memset(void* dest, int value, uint count);

    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial void* @new(uint size);

    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial char* wcscpy(char* dest, char* source);

    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial int wcscpy_s(char* dest, uint size, char* source);

    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial int _wcsicmp(char* first, char* second);

    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial int SetFileAttributesW(char* fileName, uint dwFileAttributes);

    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial uint GetFileAttributesW(char* fileName);

    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial int SendMessageW(HWND__* hWnd, uint Msg, uint wParam, int lParam);

    [SuppressUnmanagedCodeSecurity]
    public static partial int ReleaseCapture();

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* RemovePropW(HWND__* hWnd, char* name);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int SetPropW(HWND__* hWnd, char* name, void* data);

    [SuppressUnmanagedCodeSecurity]
    public static partial void exit(int code);

    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial void delete(void* pointer);

    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial uint GetDriveTypeW(char* rootPath);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int ReadFile(void* file, void* buffer, uint bytesToRead, uint* bytesRead, _OVERLAPPED* overlapped);

    /// <summary>
    /// lufopen calls this with GENERIC_READ, shared read access and OPEN_EXISTING, and treats a
    /// result of -1 (INVALID_HANDLE_VALUE) as failure.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial void* CreateFileW(char* fileName, uint desiredAccess, uint shareMode, _SECURITY_ATTRIBUTES* attributes, uint creationDisposition, uint flagsAndAttributes, void* templateFile);

    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial uint strlen(sbyte* text);

    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial int strcpy_s(sbyte* dest, uint size, sbyte* source);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe uint fread(void* buffer, uint size, uint count, _iobuf* stream);

    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial int CreateDirectoryW(char* pathName, _SECURITY_ATTRIBUTES* attributes);

    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial int RemoveDirectoryW(char* pathName);

    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial int DeleteFileW(char* fileName);

    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial int GetDiskFreeSpaceExW(char* lpDirectoryName, _ULARGE_INTEGER* freeBytesAvailable, _ULARGE_INTEGER* totalBytes, _ULARGE_INTEGER* totalFreeBytes);

    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial int FindClose(void* findHandle);

    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial int FindNextFileW(void* findHandle, _WIN32_FIND_DATAW* findData);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int wcscmp(char* first, char* second);

    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial void* FindFirstFileW(char* fileName, _WIN32_FIND_DATAW* findData);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int fclose(_iobuf* stream);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int ftell(_iobuf* stream);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int fseek(_iobuf* stream, int offset, int origin);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe _iobuf* _wfopen(char* fileName, char* mode);

    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial uint wcslen(char* text);

    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial int WritePrivateProfileStringW(char* section, char* key, char* value, char* fileName);

    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial uint GetPrivateProfileStringW(char* section, char* key, char* defaultValue, char* buffer, uint nSize, char* fileName);

    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial uint GetPrivateProfileIntW(char* section, char* key, int defaultValue, char* fileName);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int vsprintf(sbyte* buffer, sbyte* format, sbyte* args);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int fputs(sbyte* text, _iobuf* stream);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int WideCharToMultiByte(uint CodePage, uint dwFlags, char* wideText, int cchWideChar, sbyte* multiByteText, int cbMultiByte, sbyte* defaultChar, int* usedDefaultChar);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int _vswprintf(char* buffer, char* format, sbyte* args);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe uint fwrite(void* buffer, uint size, uint count, _iobuf* stream);

    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial void GetLocalTime(_SYSTEMTIME* systemTime);

    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial char* wcscat(char* dest, char* source);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe uint GetModuleFileNameW(HINSTANCE__* module, char* fileName, uint size);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe sbyte* strncpy(sbyte* dest, sbyte* source, uint count);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int atoi(sbyte* text);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe sbyte* NativeStrStr(sbyte* text, sbyte* subText);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int LocalFileTimeToFileTime(_FILETIME* localFileTime, _FILETIME* fileTime);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe uint GetCurrentDirectoryW(uint bufferLength, char* buffer);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int strcmp(sbyte* first, sbyte* second);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int MultiByteToWideChar(uint codePage, uint flags, sbyte* multiByteText, int multiByteLength, char* wideText, int wideLength);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe char* wcsstr(char* text, char* subText);

    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial int WriteFile(void* file, void* buffer, uint bytesToWrite, uint* bytesWritten, _OVERLAPPED* overlapped);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int SetFileTime(void* file, _FILETIME* creationTime, _FILETIME* lastAccessTime, _FILETIME* lastWriteTime);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe sbyte* strcpy(sbyte* dest, sbyte* source);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe char* wcsncpy(char* dest, char* source, uint count);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* malloc(uint size);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* calloc(uint count, uint size);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void free(void* pointer);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int SystemTimeToFileTime(_SYSTEMTIME* systemTime, _FILETIME* fileTime);

    /// <summary>
    /// The LUFILE code calls this with distance 0 and FILE_CURRENT to read the current position
    /// without moving; a result of uint.MaxValue is taken to mean the handle cannot seek.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial uint SetFilePointer(void* file, int distance, int* distanceHigh, uint moveMethod);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* memcpy(void* dest, void* source, uint count);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int _wfopen_s(_iobuf** stream, char* fileName, char* mode);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe long _atoi64(sbyte* text);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int fputc(int character, _iobuf* stream);

    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial int InternetReadFile(void* file, void* buffer, uint bytesToRead, uint* bytesRead);

    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial int HttpQueryInfoW(void* request, uint infoLevel, void* buffer, uint* bufferLength, uint* index);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int InternetGetConnectedState(uint* flags, uint reserved);

    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial int HttpSendRequestW(void* request, char* headers, uint headersLength, void* optional, uint optionalLength);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int HttpAddRequestHeadersW(void* request, char* headers, uint headersLength, uint modifiers);

    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial void* HttpOpenRequestW(void* connect, char* verb, char* objectName, char* version, char* referrer, char** acceptTypes, uint flags, uint context);

    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial void* InternetConnectW(void* internet, char* serverName, ushort serverPort, char* userName, char* password, uint service, uint flags, uint context);

    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial void* InternetOpenW(char* agent, uint accessType, char* proxy, char* proxyBypass, uint flags);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int _wtol(char* text);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int wcsncpy_s(char* dest, uint size, char* source, uint count);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe char* NativeWcsChr(char* text, [MarshalAs(UnmanagedType.U2)] char ch);

    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial int InternetCloseHandle(void* internet);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int MoveFileW(char* existingFileName, char* newFileName);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int KillTimer(HWND__* hWnd, uint timerId);

    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial int CopyFileW(char* existingFileName, char* newFileName, int bFailIfExists);

    [SuppressUnmanagedCodeSecurity]
    public static unsafe partial int GetVolumeInformationW(char* rootPath, char* volumeName, uint volumeNameSize, uint* serialNumber, uint* maxComponentLength, uint* fileSystemFlags, char* fileSystemName, uint fileSystemNameSize);

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsDllMainReasonSet()
    {
        // uint.MaxValue marks that no DllMain reason has been recorded.
        return __native_dllmain_reason != uint.MaxValue;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsProcessAttach()
    {
        // 1 is DLL_PROCESS_ATTACH in the Win32 DllMain reason codes.
        return __native_dllmain_reason == 1;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsProcessDetach()
    {
        // 0 is DLL_PROCESS_DETACH in the Win32 DllMain reason codes.
        return __native_dllmain_reason == 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsVcclritReasonSet()
    {
        return __native_vcclrit_reason != uint.MaxValue;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsInitializationAllowed()
    {
        // Initialization is allowed when no DllMain reason is recorded, or when a vcclrit reason
        // is recorded. Otherwise it is refused while inside process attach (1) or detach (0); for
        // example reason 1 with no vcclrit reason returns false, while reason 2 returns true.
        if (__native_dllmain_reason == uint.MaxValue)
        {
            return true;
        }

        if (__native_vcclrit_reason != uint.MaxValue)
        {
            return true;
        }

        return __native_dllmain_reason != 1 && __native_dllmain_reason != 0;
    }

    internal static unsafe int EmptyCallback(void* cookie)
    {
        // Ignores the cookie and always returns 0; the KeepAlive call keeps nothing the caller
        // owns alive.
        GC.KeepAlive(int.MaxValue);
        return 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NeedsInitialization()
    {
        // && binds tighter than ||, so this is true when the per-process part exists and is not
        // yet initialized, or when the native part exists, is not initialized, and native startup
        // has not begun.
        return HasPerProcess() && !processInitialized || HasNative() && !nativeInitialized && __native_startup_state == __enative_startup_state.__uninitialized;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsInitialized()
    {
        return initialized;
    }

    /// <summary>
    /// Each Reset method puts exactly one tracking field back to its starting value and touches
    /// nothing else, so a caller chooses which phase to restart.
    /// </summary>
    internal static void ResetDomainEntered()
    {
        domainEntered = 0;
    }

    internal static void ResetUnloadHandled()
    {
        unloadHandled = 0;
    }

    internal static void ResetVtablesInitialized()
    {
        vtablesInitialized = false;
    }

    internal static void ResetProcessState()
    {
        processState = Progress.State.Uninitialized;
    }

    internal static void ResetVtablesState()
    {
        vtablesState = Progress.State.Uninitialized;
    }

    internal static void ResetAppDomainState()
    {
        appDomainState = Progress.State.Uninitialized;
    }

    internal static void ResetNativeState()
    {
        nativeState = Progress.State.Uninitialized;
    }

    internal static unsafe void InitializeDefaultDomain(LanguageSupport* languageSupport)
    {
        // The message is stored in the GcRoot before the work starts. Each stage overwrites it, so
        // the text left there names the last stage reached if an exception follows.
        GcRootAssign((GcRoot*)languageSupport, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        InitializeDefaultDomainInternal();
    }

    [DebuggerStepThrough]
    internal static unsafe void RegisterUnload(LanguageSupport* languageSupport)
    {
        GcRootAssign((GcRoot*)languageSupport, "The C++ module failed to load during registration for the unload events.\n");
        // DomainUnload is registered as the uninitializer, so it runs when the app domain unloads.
        RegisterModuleUninitializer(new EventHandler(DomainUnload));
    }

    internal static void CallAppExit()
    {
        _app_exit_callback();
    }

    /// <summary>
    /// nativeRuntimeStarted guards _cexit, so the native runtime shutdown and the startup-state
    /// reset happen at most once.
    /// </summary>
    internal static unsafe int DefaultDomainExit(void* cookie)
    {
        // The exit callback runs before any flag is cleared, so the callbacks still see the
        // runtime as initialized.
        _exit_callback();
        processInitialized = false;
        if (nativeRuntimeStarted)
        {
            // _cexit and the reset of the startup state happen together and only once, because
            // nativeRuntimeStarted is cleared right after.
            _cexit();
            __native_startup_state = __enative_startup_state.__uninitialized;
            nativeRuntimeStarted = false;
        }
        nativeInitialized = false;
        return 0;
    }

    /// <summary>
    /// Interlocked.Exchange lets the body run at most once even if the unload event fires again,
    /// and only after domainEntered was set. UninitializeDefaultDomain runs only when the decrement
    /// of domainCount reaches zero.
    /// </summary>
    [PrePrepareMethod]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static void DomainUnload(object source, EventArgs arguments)
    {
        if (domainEntered != 0 && Interlocked.Exchange(ref unloadHandled, 1) == 0)
        {
            // The decrement happens before the exit callback, so whether this is the last domain
            // is decided first. With two domains the count goes from 2 to 1 (not last) and then
            // from 1 to 0, and only that second unload calls UninitializeDefaultDomain.
            bool lastDomain = Interlocked.Decrement(ref domainCount) == 0;
            _app_exit_callback();
            if (lastDomain)
            {
                UninitializeDefaultDomain();
            }
        }
    }

    [DebuggerStepThrough]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static unsafe void CleanupOnFailure(LanguageSupport* languageSupport, Exception innerException)
    {
        // Undoes the domain count taken by InitializeLanguageSupport in the same order
        // DomainUnload uses: decrement, run the app exit callbacks, and uninitialize the default
        // domain when the count reaches zero.
        try
        {
            bool lastDomain = Interlocked.Decrement(ref domainCount) == 0;
            CallAppExit();
            if (lastDomain)
            {
                UninitializeDefaultDomain();
            }
        }
        catch (Exception ex)
        {
            // A cleanup failure is reported together with the exception that caused the cleanup,
            // rather than replacing it.
            ReportCleanupException(innerException, ex);
        }
        catch
        {
            // Non-CLS exceptions carry no managed object, so null is passed as the cleanup
            // exception.
            ReportCleanupException(innerException, null);
        }
    }

    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [DebuggerStepThrough]
    internal static unsafe void InitializeLanguageSupport(LanguageSupport* languageSupport)
    {
        // Records whether domainCount was incremented, so the failure path only decrements a count
        // that was actually taken.
        bool counted = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            GcRootAssign((GcRoot*)languageSupport, "The C++ module failed to load.\n");
            // The increment sits in the finally block of an empty try inside a constrained region,
            // so a thread abort cannot land between the increment and setting counted; without
            // this the count could go up with no cleanup to match.
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref domainCount);
                counted = true;
            }
            InitializeLanguageSupportInternal(languageSupport);
        }
        catch (Exception ex)
        {
            if (counted)
            {
                CleanupOnFailure(languageSupport, ex);
            }
            // The text read from the GcRoot is whatever message the last completed stage stored,
            // so the load exception names where loading stopped.
            ThrowModuleLoadException(GcRootGetString((GcRoot*)languageSupport), ex);
        }
        catch
        {
            if (counted)
            {
                CleanupOnFailure(languageSupport, null);
            }
            ThrowModuleLoadException(GcRootGetString((GcRoot*)languageSupport), null);
        }
    }

    internal static unsafe LanguageSupport* ConstructLanguageSupport(LanguageSupport* languageSupport)
    {
        // Gives the LanguageSupport block its GcRoot handle; DestructLanguageSupport must be
        // called once to free it.
        GcRootConstruct((GcRoot*)languageSupport);
        return languageSupport;
    }

    internal static unsafe void DestructLanguageSupport(LanguageSupport* languageSupport)
    {
        GcRootDestruct((GcRoot*)languageSupport);
    }

    [DebuggerStepThrough]
    internal static unsafe GcRoot* GcRootConstruct(GcRoot* root)
    {
        // Allocates a normal GCHandle with a null target and stores its value as an int in the
        // first four bytes of the native block, which is how the other GcRoot methods find it
        // again.
        IntPtr handle = (IntPtr)GCHandle.Alloc(null);
        *(int*)root = (int)handle;
        return root;
    }

    [DebuggerStepThrough]
    internal static unsafe void GcRootDestruct(GcRoot* root)
    {
        // Frees the handle whose value sits in the first four bytes and zeroes that slot; calling
        // it twice on one root frees a handle that no longer exists.
        IntPtr handle = new IntPtr(*(int*)root);
        GCHandle gcHandle = (GCHandle)handle;
        gcHandle.Free();
        *(int*)root = 0;
    }

    [DebuggerStepThrough]
    internal static unsafe GcRoot* GcRootAssign(GcRoot* root, string text)
    {
        // Replaces the handle target with the text, so only the most recent message is kept.
        IntPtr handle = new IntPtr(*(int*)root);
        GCHandle gcHandle = (GCHandle)handle;
        gcHandle.Target = text;
        return root;
    }

    internal static unsafe string GcRootGetString(GcRoot* root)
    {
        IntPtr handle = new IntPtr(*(int*)root);
        GCHandle gcHandle = (GCHandle)handle;
        // Returns the current target cast to string; null comes back when nothing was assigned,
        // and the cast throws if the target is not a string.
        return (string)gcHandle.Target;
    }

    [DebuggerStepThrough]
    internal static unsafe ValueType GetLockHandle()
    {
        // Returns the handle boxed as a GCHandle, or null when no lock handle is stored.
        if (lockHandle != null)
        {
            IntPtr handle = new IntPtr(lockHandle);
            return (ValueType)GCHandle.FromIntPtr(handle);
        }
        return null;
    }

    [DebuggerStepThrough]
    internal static unsafe void SetLockObject(object value)
    {
        // Clears the stored handle before the internal setter runs.
        lockHandle = null;
        SetLockObjectInternal(value);
    }

    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsLockCreated()
    {
        return GetLockObject() != null;
    }

    [DebuggerStepThrough]
    internal static unsafe void AddLockReference()
    {
        // The first reference creates a fresh lock object and resets the count to 0, so after the
        // increment below the count is 1; later calls only increment.
        if (!IsLockCreated())
        {
            object value = new object();
            lockHandle = null;
            SetLockObjectInternal(value);
            lockRefCount = 0;
        }
        lockRefCount++;
    }

    /// <summary>
    /// DestroyLock runs when the count returns to zero. Calls must balance AddLockReference, or the
    /// count goes negative and DestroyLock is never reached again.
    /// </summary>
    [DebuggerStepThrough]
    internal static void RemoveLockReference()
    {
        lockRefCount--;
        if (lockRefCount == 0)
        {
            DestroyLock();
        }
    }

    [DebuggerStepThrough]
    internal static void EnterLock()
    {
        // Uses the lock object without checking it exists; TryEnterLock is the variant that checks
        // first.
        Monitor.Enter(GetLockObject());
    }

    [DebuggerStepThrough]
    internal static void ExitLock()
    {
        Monitor.Exit(GetLockObject());
    }

    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryEnterLock()
    {
        // Enters the monitor only when the lock object exists and reports whether it did, so a
        // caller knows whether it must call TryExitLock.
        bool entered = false;
        if (IsLockCreated())
        {
            Monitor.Enter(GetLockObject());
            entered = true;
        }
        return entered;
    }

    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryExitLock()
    {
        // Exits only when the lock object exists; the return value tells whether the monitor was
        // actually released.
        bool exited = false;
        if (IsLockCreated())
        {
            Monitor.Exit(GetLockObject());
            exited = true;
        }
        return exited;
    }

    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AcquireLockReference()
    {
        // Adds a reference, creating the lock if needed, and reports whether a lock object now
        // exists.
        AddLockReference();
        return IsLockCreated();
    }

    [DebuggerStepThrough]
    internal static void ReleaseLockReference()
    {
        // Same countdown as RemoveLockReference: DestroyLock runs when the count reaches zero, so
        // calls must pair with AcquireLockReference.
        lockRefCount--;
        if (lockRefCount == 0)
        {
            DestroyLock();
        }
    }

    [DebuggerStepThrough]
    internal static unsafe int _initatexit_m()
    {
        int result = 0;
        // The managed exit list is allocated only after a lock reference is held; 0 is returned
        // when no lock object exists and nothing is allocated.
        if (AcquireLockReference())
        {
            // 128 bytes of unmanaged memory hold 32 entries of four bytes each; begin and end
            // start equal, which means the list is empty.
            IntPtr memory = Marshal.AllocHGlobal(128);
            __onexitbegin_m = (delegate*<void>*)_encode_pointer(memory.ToPointer());
            __onexitend_m = __onexitbegin_m;
            __exit_list_size = 32u;
            result = 1;
        }
        return result;
    }

    [DebuggerStepThrough]
    internal static unsafe int _initatexit_app_domain()
    {
        // Same layout as _initatexit_m, but this method returns 1 whether or not the lock
        // reference succeeded.
        if (AcquireLockReference())
        {
            IntPtr memory = Marshal.AllocHGlobal(128);
            __onexitbegin_app_domain = (delegate*<void>*)_encode_pointer(memory.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32u;
        }
        return 1;
    }

    [DebuggerStepThrough]
    internal static ModuleHandle GetThisModuleHandle()
    {
        return typeof(ThisModule).Module.ModuleHandle;
    }

    [DebuggerStepThrough]
    internal static unsafe delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken)
    {
        IntPtr functionPointer;
        // The pointer value is treated as a metadata token for a method in this module and
        // resolved to that method's callable address.
        RuntimeMethodHandle runtimeMethodHandle = GetThisModuleHandle().ResolveMethodHandle((int)methodToken);
        functionPointer = runtimeMethodHandle.GetFunctionPointer();
        return (delegate*<void*>)functionPointer.ToPointer();
    }

    internal static unsafe int FreeAppMutex()
    {
        int result;
        // Closes the mutex and nulls the field, so a second call returns 0 instead of closing the
        // handle again; the return value tells whether anything was closed.
        if (g_hAppMutex != null)
        {
            CloseHandle(g_hAppMutex);
            g_hAppMutex = null;
            result = 1;
        }
        else
        {
            result = 0;
        }
        return result;
    }

    internal static unsafe void FreeDeviceIni(tagDeviceIni* pDeviceIni)
    {
        // The count is an int at offset 0 and the string array pointer sits at offset 8; both are
        // read before memset clears the 12-byte header, because the clear would otherwise erase
        // them.
        int count = *(int*)pDeviceIni;
        char** items = *(char***)((nint)pDeviceIni + 8);

        memset(pDeviceIni, 0, 12u);

        if (items == null)
        {
            return;
        }

        // Each non-null string is deleted first, then the array itself; a null array stops the
        // method right after the header is cleared.
        for (int i = 0; i < count; ++i)
        {
            if (items[i] != null)
            {
                delete(items[i]);
            }
        }
        delete(items);
    }

    internal static int GetMunicipality(int city)
    {
        int result;
        // Integer division keeps only the leading digits, and just four of them map to a nonzero
        // result. For example 110105 gives 11 and returns 110000, while 440300 gives 44 and
        // returns 0.
        switch (city /= 10000)
        {
            case 11:
            case 12:
            case 31:
            case 50:
                result = city * 10000;
                break;
            default:
                result = 0;
                break;
        }
        return result;
    }

    internal static unsafe int PcGetParentFolder(char* szFilePath, char* szPrevFolder)
    {
        // Works on a copy in szPrevFolder, which must be large enough for the whole path.
        wcscpy(szPrevFolder, szFilePath);
        int index = (int)wcslen(szPrevFolder) - 1;
        char* ptr = szPrevFolder + index;
        while (true)
        {
            // Scans back from the last character for either separator. "C:\a\b.txt" is cut at the
            // last backslash to give "C:\a" and returns 1; "file.txt" or an empty string has no
            // separator, so the output is emptied and 0 is returned.
            if (index >= 0)
            {
                if (ptr[0] == '\\' || ptr[0] == '/')
                {
                    break;
                }
                index--;
                ptr--;
                continue;
            }
            szPrevFolder[0] = '\0';
            return 0;
        }
        ptr[0] = '\0';
        return 1;
    }

    internal static unsafe int PcDeleteFile(char* szFileName)
    {
        int result;
        // A null or empty name returns 0 without touching the file system.
        if (szFileName == null || szFileName[0] == '\0')
        {
            result = 0;
        }
        else
        {
            uint fileAttributes = GetFileAttributesW(szFileName);
            // uint.MaxValue is INVALID_FILE_ATTRIBUTES; a file that cannot be found counts as
            // already deleted and returns 1.
            if (fileAttributes == uint.MaxValue)
            {
                result = 1;
            }
            else
            {
                // Bit 0x01 is FILE_ATTRIBUTE_READONLY; it is cleared first because DeleteFileW
                // does not remove read-only files.
                if ((fileAttributes & 0x01u) != 0)
                {
                    SetFileAttributesW(szFileName, fileAttributes & ~0x01u);
                }
                if (DeleteFile(szFileName) != 0)
                {
                    result = 1;
                }
                else
                {
                    result = 0;
                }
            }
        }

        return result;
    }

    internal static unsafe int CreateDirectory(char* lpPathName, _SECURITY_ATTRIBUTES* lpSecurityAttributes)
    {
        return CreateDirectoryW(lpPathName, lpSecurityAttributes);
    }

    internal static unsafe int DeleteFile(char* lpFileName)
    {
        return DeleteFileW(lpFileName);
    }

    internal static unsafe CIni* CIniConstruct(CIni* self)
    {
        *(short*)self = 0;
        return self;
    }

    internal static unsafe void CIniSetPath(CIni* self, char* szPath)
    {
        wcscpy((char*)self, szPath);
    }

    internal static unsafe int CIniRead(CIni* self, char* section, char* key, int nDefault)
    {
        // GetPrivateProfileIntW returns nDefault when the key or section is missing.
        return (int)GetPrivateProfileIntW(section, key, nDefault, (char*)self);
    }

    internal static unsafe void CIniRead(CIni* self, char* section, char* key, char* strDefault, char* buf, int size)
    {
        // size is the capacity of buf in characters and is passed through unchanged.
        GetPrivateProfileStringW(section, key, strDefault, buf, (uint)size, (char*)self);
    }

    internal static unsafe void CIniWrite(CIni* self, char* section, char* key, char* strValue)
    {
        WritePrivateProfileStringW(section, key, strValue, (char*)self);
    }

    internal static unsafe void CIniDeleteKey(CIni* self, char* section, char* key)
    {
        // Passing a null value makes WritePrivateProfileStringW delete the key.
        WritePrivateProfileStringW(section, key, null, (char*)self);
    }

    internal static unsafe CLog* CLogConstruct(CLog* self)
    {
        *(short*)self = 0;
        return self;
    }

    internal static unsafe void CLogSetPath(CLog* self, char* szPath)
    {
        wcscpy((char*)self, szPath);
    }

    internal static unsafe int vswprintf(char* _String, char* _Format, sbyte* _Ap)
    {
        return _vswprintf(_String, _Format, _Ap);
    }

    internal static unsafe void AdjustToUrl(char* szUrl)
    {
        // Rewrites the URL in place. Because dest never runs ahead of source, reading and writing
        // the same buffer is sound.
        char* source = szUrl;
        char* dest = szUrl;
        while (true)
        {
            char current = *source;
            if (current == '\0')
            {
                break;
            }
            // Backslashes become forward slashes before the dot checks, so both separators are
            // handled alike.
            if (current == '\\')
            {
                current = '/';
            }
            if (current == '/' && source[1] == '.')
            {
                char next = source[2];
                // "/." followed by a separator or the end is dropped by skipping two characters,
                // which leaves the next slash to be copied: "a/./b" becomes "a/b".
                if (next == '/' || next == '\\' || next == '\0')
                {
                    source += 2;
                    continue;
                }
                if (next == '.')
                {
                    next = source[3];
                    if (next == '/' || next == '\\' || next == '\0')
                    {
                        // For "/..", dest moves back to the previous slash, which the next copied
                        // character then overwrites. "a\b\..\c" becomes "a/c"; at the start of the
                        // buffer there is nothing to remove, so dest stays put.
                        while (dest > szUrl)
                        {
                            dest--;
                            if (*dest == '/')
                            {
                                break;
                            }
                        }
                        source += 3;
                        continue;
                    }
                }
            }
            *dest = current;
            dest++;
            source++;
        }
        *dest = '\0';
    }

    internal static unsafe sbyte* str_FindSubStr(sbyte* buf, sbyte* subStr, int findIdx)
    {
        sbyte* ptr = buf;
        int subLength = (int)strlen(subStr);
        // findIdx is 1-based: 1 returns the first match and 2 the second, for example the comma at
        // index 3 in "a,b,c". After the first pass the pointer moves past the previous match, so
        // overlapping matches are not counted; findIdx of 0 or less returns buf unchanged.
        for (int i = 0; i < findIdx; i++)
        {
            if (i != 0)
            {
                ptr += subLength;
            }
            ptr = strstr(ptr, subStr);
            if (ptr == null)
            {
                return null;
            }
        }
        return ptr;
    }

    internal static unsafe sbyte* str_FindLastChar(sbyte* buf, int bufLen, sbyte c, int findIdx)
    {
        // A bufLen of 0 or less means the length is measured with strlen.
        if (bufLen <= 0)
        {
            bufLen = (int)strlen(buf);
        }
        buf += bufLen - 1;
        // Scans backward from the last byte; findIdx counts matches from the end, so "a/b/c" with
        // '/' and 2 returns the slash at index 1. findIdx of 1 or less returns the last match, and
        // null comes back when there are too few.
        while (bufLen > 0)
        {
            if (*buf == c)
            {
                findIdx--;
                if (findIdx <= 0)
                {
                    return buf;
                }
            }
            bufLen--;
            buf--;
        }
        return null;
    }

    internal static unsafe int str_ReadStr(sbyte* buf, char* value, int valueSize, sbyte** readEnd)
    {
        value[0] = '\0';
        sbyte current;
        // Skips leading bytes with values up to 32 (space and control characters). Because the
        // bytes are signed, values 128 to 255 compare as negative and count as separators too.
        while (true)
        {
            current = *buf;
            if (current == 0)
            {
                // Reaching the terminator before any token sets readEnd there and returns 0 with
                // an empty value.
                if (readEnd != null)
                {
                    *readEnd = buf;
                }
                return 0;
            }
            if (current > 32)
            {
                break;
            }
            buf++;
        }

        int count = 0;
        // Copies at most valueSize - 1 bytes, widening each to a char, and always terminates
        // value. readEnd is set only when a separator or terminator stops the copy; if the buffer
        // fills first, readEnd is left as it was.
        while (valueSize > 1)
        {
            current = *buf;
            if (current <= 32)
            {
                if (readEnd != null)
                {
                    *readEnd = buf;
                }
                break;
            }
            value[count] = (char)(ushort)current;
            valueSize--;
            buf++;
            count++;
        }
        value[count] = '\0';
        return count;
    }

    internal static unsafe int str_GetValue(sbyte* buf, sbyte* begin, sbyte* end, sbyte* value, int valueSize)
    {
        *value = 0;
        // Takes the text between the first begin marker and the first end marker after it:
        // "<v>12</v>" with "<v>" and "</v>" gives "12". The copy is cut to valueSize - 1 bytes, a
        // missing marker returns 0 with value left empty, and success returns valueSize rather
        // than the copied length.
        sbyte* start = strstr(buf, begin);
        if (start == null)
        {
            return 0;
        }
        start = start + (int)strlen(begin);
        sbyte* stop = strstr(start, end);
        if (stop == null)
        {
            return 0;
        }
        int length = (int)(stop - start);
        if (length >= valueSize)
        {
            length = valueSize - 1;
        }
        strncpy(value, start, (uint)length);
        value[length] = 0;
        return valueSize;
    }

    internal static unsafe sbyte* strstr(sbyte* _Str, sbyte* _SubStr)
    {
        return NativeStrStr(_Str, _SubStr);
    }

    internal static unsafe sbyte Udecrypt_byte(uint* keys)
    {
        // Takes the low 16 bits of keys[2] with bit 1 forced on, multiplies that by itself with
        // bit 0 flipped, and keeps bits 8 to 15 of the product as the key-stream byte.
        uint temp = keys[2] & 0xFFFF | 2;
        return (sbyte)((uint)(((int)temp * (int)(temp ^ 1u)) >> 8) & 0xFF);
    }

    internal static unsafe sbyte zdecode(uint* keys, sbyte c)
    {
        // The byte is XORed first and the keys are then updated with the decoded byte, so bytes
        // must be fed in stream order.
        c ^= Udecrypt_byte(keys);
        Uupdate_keys(keys, c);
        return c;
    }

    internal static unsafe uint adler32(uint adler, byte* buf, uint len)
    {
        // Adler-32: sum1 is the low 16 bits and sum2 the high 16 bits of the running value. A null
        // buffer returns 1, the starting value.
        uint sum1 = adler & 0xFFFF;
        uint sum2 = (adler >> 16) & 0xFFFF;

        if (buf == null)
        {
            return 1;
        }

        while (len > 0)
        {
            uint blockLength;
            // 5552 is the most bytes that can be summed before sum2 could overflow 32 bits, so the
            // modulo below runs once per block of at most that size.
            if (len < 5552)
            {
                blockLength = len;
            }
            else
            {
                blockLength = 5552;
            }
            int remaining = (int)blockLength;
            len -= (uint)remaining;
            // The body is unrolled 16 bytes at a time; the loop after it handles the remaining 0
            // to 15 bytes.
            while (remaining >= 16)
            {
                sum1 += *buf;
                sum2 += sum1;
                sum1 += buf[1];
                sum2 += sum1;
                sum1 += buf[2];
                sum2 += sum1;
                sum1 += buf[3];
                sum2 += sum1;
                sum1 += buf[4];
                sum2 += sum1;
                sum1 += buf[5];
                sum2 += sum1;
                sum1 += buf[6];
                sum2 += sum1;
                sum1 += buf[7];
                sum2 += sum1;
                sum1 += buf[8];
                sum2 += sum1;
                sum1 += buf[9];
                sum2 += sum1;
                sum1 += buf[10];
                sum2 += sum1;
                sum1 += buf[11];
                sum2 += sum1;
                sum1 += buf[12];
                sum2 += sum1;
                sum1 += buf[13];
                sum2 += sum1;
                sum1 += buf[14];
                sum2 += sum1;
                sum1 += buf[15];
                sum2 += sum1;
                buf += 16;

                remaining -= 16;
            }
            if (remaining != 0)
            {
                do
                {
                    sum1 += *buf;
                    buf++;
                    sum2 += sum1;
                    remaining -= 1;
                }
                while (remaining != 0);
            }
            // 65521 is the largest prime below 65536. For example, adler32(1, "a", 1) gives sum1 =
            // 98 and sum2 = 98, so it returns 0x00620062.
            sum1 %= 65521;
            sum2 %= 65521;
        }
        return (sum2 << 16) | sum1;
    }

    internal static unsafe void* zcalloc(void* opaque, uint items, uint size)
    {
        if (opaque != null)
        {
            items += size - size;
        }

        // Returns zero-filled memory from calloc; opaque does not change the size asked for.
        return calloc(items, size);
    }

    internal static unsafe void zcfree(void* opaque, void* ptr)
    {
        free(ptr);
    }

    internal static unsafe LUFILE* lufopen(void* z, uint len, uint flags, uint* err)
    {
        // Flags select the source: 1 is an open file handle passed in z, 2 is a file name in z
        // opened here, and 3 is a memory block of len bytes. Any other value sets err to 65536 and
        // returns null.
        switch (flags)
        {
            default:
                *err = 65536;
                return null;

            case 1u:
            case 2u:
            case 3u:
                break;
        }

        void* handle = null;
        bool canSeek = false;
        *err = 0;
        bool mustClose = false;

        if (flags == 1 || flags == 2)
        {
            if (flags == 1)
            {
                handle = z;
                mustClose = false;
            }
            else
            {
                // GENERIC_READ, shared read access, OPEN_EXISTING and FILE_ATTRIBUTE_NORMAL; a
                // failed open sets err to 512 and returns null.
                handle = CreateFileW((char*)z, 0x80000000u, 1u, null, 3u, 128u, null);
                if ((nint)handle == -1)
                {
                    *err = 512;
                    return null;
                }
                mustClose = true;
            }
            // A handle counts as seekable if asking its current position succeeds.
            uint position = SetFilePointer(handle, 0, null, 1u);
            canSeek = position != uint.MaxValue;
        }

        // The 32-byte block is laid out as: byte 0 is the is-handle flag, byte 1 can-seek, +4
        // handle, +8 error flag, +12 start offset, +16 must-close; memory streams use +20 buffer,
        // +24 length and +28 position.
        LUFILE* file = (LUFILE*)@new(32u);
        if (flags == 1 || flags == 2)
        {
            *(sbyte*)file = 1;
            *(bool*)((nint)file + 16) = mustClose;
            *(bool*)((nint)file + 1) = canSeek;
            *(void**)((nint)file + 4) = handle;
            *(sbyte*)((nint)file + 8) = 0;
            *(int*)((nint)file + 12) = 0;
            // The position at open time is kept at +12, so later tells and absolute seeks count
            // from where the caller's handle stood rather than from the start of the file.
            if (canSeek)
            {
                *(int*)((nint)file + 12) = (int)SetFilePointer(handle, 0, null, 1u);
            }
        }
        else
        {
            *(sbyte*)file = 0;
            *(sbyte*)((nint)file + 1) = 1;
            *(sbyte*)((nint)file + 16) = 0;
            *(void**)((nint)file + 20) = z;
            *(int*)((nint)file + 24) = (int)len;
            *(int*)((nint)file + 28) = 0;
            *(int*)((nint)file + 12) = 0;
        }
        *err = 0;
        return file;
    }

    internal static unsafe int lufclose(LUFILE* stream)
    {
        int result;
        if (stream == null)
        {
            result = -1;
        }
        else
        {
            // The handle is closed only when lufopen opened it itself (flag 2); a handle passed in
            // by the caller stays open.
            if (*(byte*)((nint)stream + 16) != 0)
            {
                CloseHandle(*(void**)((nint)stream + 4));
            }
            delete(stream);
            result = 0;
        }
        return result;
    }

    internal static unsafe int luferror(LUFILE* stream)
    {
        int result;
        // Only handle streams carry an error flag; a memory stream always reports 0.
        if (*(byte*)stream != 0 && *(byte*)((nint)stream + 8) != 0)
        {
            result = 1;
        }
        else
        {
            result = 0;
        }
        return result;
    }

    internal static unsafe int luftell(LUFILE* stream)
    {
        int result;
        // A seekable handle reports its position relative to the start offset; a handle that
        // cannot seek always reports 0, and a memory stream returns its stored position.
        if (*(byte*)stream != 0 && *(byte*)((nint)stream + 1) != 0)
        {
            int position = (int)SetFilePointer(*(void**)((nint)stream + 4), 0, null, 1u);
            result = position - *(int*)((nint)stream + 12);
        }
        else if (*(byte*)stream != 0)
        {
            result = 0;
        }
        else
        {
            result = *(int*)((nint)stream + 28);
        }
        return result;
    }

    internal static unsafe int lufseek(LUFILE* stream, int offset, int whence)
    {
        int result;
        if (*(byte*)stream != 0 && *(byte*)((nint)stream + 1) != 0)
        {
            void* handle = *(void**)((nint)stream + 4);
            // whence follows SEEK_SET, SEEK_CUR and SEEK_END as 0, 1 and 2. Absolute seeks add the
            // start offset, while end seeks go straight to the handle's end. An unknown whence
            // returns 19, and a handle that cannot seek returns 29.
            if (whence == 0)
            {
                SetFilePointer(handle, *(int*)((nint)stream + 12) + offset, null, 0u);
            }
            else if (whence == 1)
            {
                SetFilePointer(handle, offset, null, 1u);
            }
            else if (whence == 2)
            {
                SetFilePointer(handle, offset, null, 2u);
            }
            else
            {
                return 19;
            }
            result = 0;
        }
        else if (*(byte*)stream != 0)
        {
            result = 29;
        }
        else
        {
            // For memory streams only the stored position changes; it is not clamped to the
            // length, and an unknown whence leaves it as it was and still returns 0.
            if (whence == 0)
            {
                *(int*)((nint)stream + 28) = offset;
            }
            else if (whence == 1)
            {
                *(int*)((nint)stream + 28) = *(int*)((nint)stream + 28) + offset;
            }
            else if (whence == 2)
            {
                *(int*)((nint)stream + 28) = *(int*)((nint)stream + 24) + offset;
            }
            result = 0;
        }
        return result;
    }

    internal static unsafe int strcmpcasenosensitive_internal(sbyte* fileName1, sbyte* fileName2)
    {
        while (true)
        {
            sbyte first = *fileName1;
            fileName1++;
            sbyte second = *fileName2;
            fileName2++;
            // Only ASCII a to z are folded to upper case; other bytes compare as they are.
            if (first >= 97 && first <= 122)
            {
                first -= 32;
            }
            if (second >= 97 && second <= 122)
            {
                second -= 32;
            }
            // A string that ends first sorts first: "ab" against "abc" returns -1, and "abc"
            // against "ABD" returns -1 because 'C' is less than 'D'.
            if (first == 0)
            {
                return second == 0 ? 0 : -1;
            }
            if (second == 0)
            {
                return 1;
            }
            if (first < second)
            {
                return -1;
            }
            if (first > second)
            {
                return 1;
            }
        }
    }

    internal static unsafe int unzStringFileNameCompare(sbyte* fileName1, sbyte* fileName2, int iCaseSensitivity)
    {
        int result;
        // Only 1 selects a case-sensitive strcmp; every other value compares without case.
        if (iCaseSensitivity == 1)
        {
            result = strcmp(fileName1, fileName2);
        }
        else
        {
            result = strcmpcasenosensitive_internal(fileName1, fileName2);
        }
        return result;
    }

    internal static unsafe uint unzlocal_SearchCentralDir(LUFILE* fin)
    {
        // Seeks to the end to learn the file size; a failed seek returns uint.MaxValue.
        if (lufseek(fin, 0, 2) != 0)
        {
            return uint.MaxValue;
        }
        uint fileSize = (uint)luftell(fin);
        // The end-of-central-directory record can sit at most 65535 bytes (the largest comment)
        // from the end, so the search stays within that window or the whole file if it is smaller.
        uint maxBack = 65535;
        if (maxBack > fileSize)
        {
            maxBack = fileSize;
        }
        byte* buffer = (byte*)malloc(1028u);
        if (buffer == null)
        {
            return uint.MaxValue;
        }
        uint foundPosition = uint.MaxValue;
        // Each step moves back 1024 bytes but reads 1028, so a 4-byte signature that straddles two
        // chunks is still seen. With a 3000-byte file the first read covers 1972 to 3000 and the
        // second 948 to 1976.
        uint backRead = 4;
        while (backRead < maxBack)
        {
            if (backRead + 1024 > maxBack)
            {
                backRead = maxBack;
            }
            else
            {
                backRead = backRead + 1024;
            }
            uint readPosition = fileSize - backRead;
            uint readSize;
            if (1028 < fileSize - readPosition)
            {
                readSize = 1028;
            }
            else
            {
                readSize = fileSize - readPosition;
            }
            if (lufseek(fin, (int)readPosition, 0) != 0)
            {
                break;
            }
            if (lufread(buffer, readSize, 1u, fin) != 1u)
            {
                break;
            }
            // Scans the chunk backward from index readSize - 4 down to 0 for the bytes 'P', 'K',
            // 5, 6, the ZIP end-of-central-directory signature, so the match nearest the file end
            // wins.
            int index = (int)readSize - 3;
            while (true)
            {
                int current = index;
                index--;
                if (current <= 0)
                {
                    break;
                }
                if (buffer[index] == 80 && buffer[index + 1] == 75 && buffer[index + 2] == 5 && buffer[index + 3] == 6)
                {
                    // The absolute file offset of the signature is returned; uint.MaxValue means
                    // it was not found or a seek or read failed.
                    foundPosition = readPosition + (uint)index;
                    break;
                }
            }
            if (foundPosition != uint.MaxValue)
            {
                break;
            }
        }

        if (buffer != null)
        {
            free(buffer);
        }
        return foundPosition;
    }

    internal static unsafe int unzClose(unz_s* file)
    {
        int result;
        if (file == null)
        {
            result = -102;
        }
        else
        {
            // An open entry (its read info pointer at +124) is closed first so its buffers and
            // inflate state are freed before the stream goes away.
            if (*(int*)((nint)file + 124) != 0)
            {
                unzCloseCurrentFile(file);
            }
            lufclose(*(LUFILE**)file);
            if (file != null)
            {
                free(file);
            }
            result = 0;
        }
        return result;
    }

    internal static unsafe void unzlocal_DosDateToTmuDate(uint ulDosDate, tm_unz_s* ptm)
    {
        // The high 16 bits hold the DOS date: day in bits 0 to 4, month in bits 5 to 8 (stored
        // 0-based here), and years since 1980 in bits 9 to 15.
        uint date = ulDosDate >> 16;
        *(int*)((nint)ptm + 12) = (int)(date & 31);
        *(int*)((nint)ptm + 16) = (int)((date & 0x1E0) / 32) - 1;
        *(int*)((nint)ptm + 20) = (int)((date & 0xFE00) / 512) + 1980;
        *(int*)((nint)ptm + 8) = (int)((ulDosDate & 0xF800) / 2048);
        *(int*)((nint)ptm + 4) = (int)((ulDosDate & 0x7E0) / 32);
        *(int*)ptm = (int)(ulDosDate & 31) * 2;
    }

    internal static unsafe int unzGetCurrentFileInfo(unz_s* file, unz_file_info_s* pfile_info, sbyte* szFileName, uint fileNameBufferSize, void* extraField, uint extraFieldBufferSize, sbyte* szComment, uint commentBufferSize)
    {
        // Passes null for the internal info, so only the public fields and the optional buffers
        // are filled.
        return unzlocal_GetCurrentFileInfoInternal(file, pfile_info, null, szFileName, fileNameBufferSize, extraField, extraFieldBufferSize, szComment, commentBufferSize);
    }

    internal static unsafe int unzGoToFirstFile(unz_s* file)
    {
        int result;
        if (file == null)
        {
            result = -102;
        }
        else
        {
            *(int*)((nint)file + 20) = *(int*)((nint)file + 36);
            *(int*)((nint)file + 16) = 0;
            // The entry's info is cached in the unz_s block at +40 and +120. The flag at +24
            // records whether a current entry is valid, and unzGoToNextFile refuses to move while
            // it is 0.
            int error = unzlocal_GetCurrentFileInfoInternal(file, (unz_file_info_s*)((nint)file + 40), (unz_file_info_internal_s*)((nint)file + 120), null, 0u, null, 0u, null, 0u);
            *(int*)((nint)file + 24) = error == 0 ? 1 : 0;
            result = error;
        }
        return result;
    }

    internal static unsafe int unzGoToNextFile(unz_s* file)
    {
        int result;
        if (file == null)
        {
            result = -102;
        }
        else
        {
            if (*(int*)((nint)file + 24) == 0)
            {
                result = -100;
            }
            else if (*(int*)((nint)file + 16) + 1 == *(int*)((nint)file + 4))
            {
                result = -100;
            }
            else
            {
                *(int*)((nint)file + 20) = *(int*)((nint)file + 20) + (*(int*)((nint)file + 72) + 46 + *(int*)((nint)file + 76) + *(int*)((nint)file + 80));
                *(int*)((nint)file + 16) = *(int*)((nint)file + 16) + 1;
                int error = unzlocal_GetCurrentFileInfoInternal(file, (unz_file_info_s*)((nint)file + 40), (unz_file_info_internal_s*)((nint)file + 120), null, 0u, null, 0u, null, 0u);
                *(int*)((nint)file + 24) = error == 0 ? 1 : 0;
                result = error;
            }
        }
        return result;
    }

    internal static unsafe int unztell(unz_s* file)
    {
        int result;
        if (file == null)
        {
            result = -102;
        }
        else
        {
            file_in_zip_read_info_s* info = *(file_in_zip_read_info_s**)((nint)file + 124);
            if (info == null)
            {
                result = -102;
            }
            else
            {
                // Requires an open entry; with none it returns -102.
                result = *(int*)((nint)info + 24);
            }
        }
        return result;
    }

    internal static unsafe int unzeof(unz_s* file)
    {
        int result;
        if (file == null)
        {
            result = -102;
        }
        else
        {
            file_in_zip_read_info_s* info = *(file_in_zip_read_info_s**)((nint)file + 124);
            if (info == null)
            {
                result = -102;
            }
            else if (*(int*)((nint)info + 92) == 0)
            {
                result = 1;
            }
            else
            {
                result = 0;
            }
        }
        return result;
    }

    internal static unsafe int unzGetLocalExtrafield(unz_s* file, void* buf, uint len)
    {
        if (file == null)
        {
            return -102;
        }
        file_in_zip_read_info_s* info = *(file_in_zip_read_info_s**)((nint)file + 124);
        if (info == null)
        {
            return -102;
        }

        // Bytes of local extra field still unread; a null buf only asks for this number.
        uint sizeToRead = (uint)(*(int*)((nint)info + 72) - *(int*)((nint)info + 76));

        if (buf == null)
        {
            return (int)sizeToRead;
        }

        uint readNow;
        if (len > sizeToRead)
        {
            readNow = sizeToRead;
        }
        else
        {
            readNow = len;
        }

        if (readNow == 0)
        {
            return 0;
        }

        LUFILE* stream = *(LUFILE**)((nint)info + 96);
        // Reads from the field's start at +68 plus what was already consumed at +76; a failed seek
        // or a short read returns -1.
        if (lufseek(stream, *(int*)((nint)info + 68) + *(int*)((nint)info + 76), 0) != 0)
        {
            return -1;
        }
        if (lufread(buf, readNow, 1u, stream) != 1u)
        {
            return -1;
        }
        return (int)readNow;
    }

    internal static unsafe int unzCloseCurrentFile(unz_s* file)
    {
        int result = 0;
        if (file == null)
        {
            return -102;
        }
        file_in_zip_read_info_s* info = *(file_in_zip_read_info_s**)((nint)file + 124);
        if (info == null)
        {
            return -102;
        }
        // If the entry was read to its end and the two values at +80 and +84 differ, -105 is
        // returned, but the cleanup still runs.
        if (*(int*)((nint)info + 92) == 0 && *(int*)((nint)info + 80) != *(int*)((nint)info + 84))
        {
            result = -105;
        }
        if (*(int*)info != 0)
        {
            void* readBuffer = *(void**)info;
            free(readBuffer);
            *(int*)info = 0;
        }
        *(int*)info = 0;
        // inflateEnd runs only when the flag at +64 says the inflate stream was started.
        if (*(int*)((nint)info + 64) != 0)
        {
            inflateEnd((z_stream_s*)((nint)info + 4));
        }
        *(int*)((nint)info + 64) = 0;
        if (info != null)
        {
            free(info);
        }
        *(int*)((nint)file + 124) = 0;
        return result;
    }

    internal static unsafe int unzGetGlobalComment(unz_s* file, sbyte* szComment, uint uSizeBuf)
    {
        if (file == null)
        {
            return -102;
        }
        uint readSize = uSizeBuf;
        // The read is limited to the comment length stored at +8.
        if (readSize > (uint)*(int*)((nint)file + 8))
        {
            readSize = (uint)*(int*)((nint)file + 8);
        }

        // The comment starts 22 bytes after the end-of-central-directory record, whose offset is
        // at +28.
        if (lufseek(*(LUFILE**)file, *(int*)((nint)file + 28) + 22, 0) != 0)
        {
            return -1;
        }
        if (readSize > 0)
        {
            szComment[0] = 0;
            if (lufread(szComment, readSize, 1u, *(LUFILE**)file) != 1u)
            {
                return -1;
            }
        }
        // A terminator is written only when the buffer is larger than the comment; a buffer of
        // exactly the comment length is left unterminated.
        if (szComment != null && uSizeBuf > (uint)*(int*)((nint)file + 8))
        {
            szComment[*(int*)((nint)file + 8)] = 0;
        }
        return (int)readSize;
    }

    internal static unsafe TUnzip* TUnzipConstruct(TUnzip* self, sbyte* pwd)
    {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = -1;
        *(int*)((nint)self + 568) = -1;
        *(int*)((nint)self + 572) = 0;
        *(int*)((nint)self + 576) = 0;
        if (pwd != null)
        {
            // The password is copied into a buffer of strlen + 1 bytes, so the caller's string
            // need not outlive the object.
            sbyte* password = (sbyte*)@new(strlen(pwd) + 1);
            *(sbyte**)((nint)self + 572) = password;
            strcpy(*(sbyte**)((nint)self + 572), pwd);
        }
        return self;
    }

    internal static unsafe void TUnzipDestruct(TUnzip* self)
    {
        if (*(int*)((nint)self + 572) != 0)
        {
            delete(*(void**)((nint)self + 572));
        }
        *(int*)((nint)self + 572) = 0;
        if (*(int*)((nint)self + 576) != 0)
        {
            delete(*(void**)((nint)self + 576));
        }
        *(int*)((nint)self + 576) = 0;
    }

    internal static unsafe uint TUnzipClose(TUnzip* self)
    {
        // Any open entry is closed before the archive, and both slots are reset so a second call
        // does nothing; the result is always 0.
        if (*(int*)((nint)self + 4) != -1)
        {
            unzCloseCurrentFile(*(unz_s**)self);
        }
        *(int*)((nint)self + 4) = -1;
        if (*(int*)self != 0)
        {
            unzClose(*(unz_s**)self);
        }
        *(int*)self = 0;
        return 0;
    }

    internal static unsafe void* TUnzipDelete(TUnzip* self, uint deletethis)
    {
        TUnzipDestruct(self);
        // Bit 0 of deletethis decides whether the object's own memory is freed after its owned
        // buffers are released.
        if ((deletethis & 1U) != 0U)
        {
            delete(self);
        }
        return self;
    }

    internal static unsafe HZIP__* OpenZipHandle(void* h, sbyte* password)
    {
        // The 1, 2 and 3 passed here match the lufopen source kinds: open handle, file name, and
        // memory block.
        return OpenZipInternal(h, 0, 1, password);
    }

    internal static unsafe HZIP__* OpenZip(char* fn, sbyte* password)
    {
        return OpenZipInternal(fn, 0, 2, password);
    }

    internal static unsafe HZIP__* OpenZip(void* z, uint len, sbyte* password)
    {
        return OpenZipInternal(z, len, 3, password);
    }

    internal static unsafe uint GetZipItem(HZIP__* hz, int index, ZIPENTRY* ze)
    {
        *(int*)ze = 0;
        *(short*)((nint)ze + 4) = 0;
        *(int*)((nint)ze + 556) = 0;
        uint result;
        if (hz == null)
        {
            lasterrorU = 65536;
            result = 65536;
        }
        else
        {
            TUnzipHandleData* handleData = (TUnzipHandleData*)hz;
            // A handle must carry the tag 1 at offset 0 to be used; a null handle gives 65536 and
            // a wrong tag 524288, and every outcome is also kept in lasterrorU.
            if (*(int*)handleData != 1)
            {
                lasterrorU = 524288;
                result = 524288;
            }
            else
            {
                TUnzip* unzip = *(TUnzip**)((nint)handleData + 4);
                lasterrorU = TUnzipGet(unzip, index, ze);
                result = lasterrorU;
            }
        }
        return result;
    }

    internal static unsafe uint FindZipItem(HZIP__* hz, char* name, [MarshalAs(UnmanagedType.U1)] bool ic, int* index, ZIPENTRY* ze)
    {
        uint result;
        if (hz == null)
        {
            lasterrorU = 65536;
            result = 65536;
        }
        else
        {
            TUnzipHandleData* handleData = (TUnzipHandleData*)hz;
            if (*(int*)handleData != 1)
            {
                lasterrorU = 524288;
                result = 524288;
            }
            else
            {
                TUnzip* unzip = *(TUnzip**)((nint)handleData + 4);
                lasterrorU = TUnzipFind(unzip, name, ic, index, ze);
                result = lasterrorU;
            }
        }
        return result;
    }

    internal static unsafe uint UnzipItemInternal(HZIP__* hz, int index, void* dst, uint len, uint flags)
    {
        uint result;
        if (hz == null)
        {
            lasterrorU = 65536;
            result = 65536;
        }
        else
        {
            TUnzipHandleData* handleData = (TUnzipHandleData*)hz;
            if (*(int*)handleData != 1)
            {
                lasterrorU = 524288;
                result = 524288;
            }
            else
            {
                TUnzip* unzip = *(TUnzip**)((nint)handleData + 4);
                lasterrorU = TUnzipUnzip(unzip, index, dst, len, flags);
                result = lasterrorU;
            }
        }
        return result;
    }

    internal static unsafe uint UnzipItemHandle(HZIP__* hz, int index, void* h)
    {
        // The flag values match lufopen: 1 writes to a handle, 2 to a file name, and 3 to a memory
        // block of len bytes.
        return UnzipItemInternal(hz, index, h, 0, 1);
    }

    internal static unsafe uint UnzipItem(HZIP__* hz, int index, char* fn)
    {
        return UnzipItemInternal(hz, index, (void*)fn, 0, 2);
    }

    internal static unsafe uint UnzipItem(HZIP__* hz, int index, void* z, uint len)
    {
        return UnzipItemInternal(hz, index, z, len, 3);
    }

    internal static unsafe uint SetUnzipBaseDir(HZIP__* hz, char* dir)
    {
        uint result;
        if (hz == null)
        {
            lasterrorU = 65536;
            result = 65536;
        }
        else
        {
            TUnzipHandleData* handleData = (TUnzipHandleData*)hz;
            if (*(int*)handleData != 1)
            {
                lasterrorU = 524288;
                result = 524288;
            }
            else
            {
                TUnzip* unzip = *(TUnzip**)((nint)handleData + 4);
                lasterrorU = TUnzipSetUnzipBaseDir(unzip, dir);
                result = lasterrorU;
            }
        }
        return result;
    }

    internal static unsafe uint CloseZipU(HZIP__* hz)
    {
        uint result;
        if (hz == null)
        {
            lasterrorU = 65536;
            result = 65536;
        }
        else
        {
            TUnzipHandleData* handleData = (TUnzipHandleData*)hz;
            if (*(int*)handleData != 1)
            {
                lasterrorU = 524288;
                result = 524288;
            }
            else
            {
                TUnzip* unzip = *(TUnzip**)((nint)handleData + 4);
                // The TUnzip and the handle block are both deleted after closing, so hz must not
                // be used again; the close result is still returned.
                lasterrorU = TUnzipClose(unzip);
                if (unzip != null)
                {
                    TUnzipDelete(unzip, 1);
                }
                delete(handleData);
                result = lasterrorU;
            }
        }
        return result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsZipHandleU(HZIP__* hz)
    {
        bool result;
        if (hz == null)
        {
            result = false;
        }
        else
        {
            TUnzipHandleData* handleData = (TUnzipHandleData*)hz;
            // True only for a non-null handle tagged 1, the same check the other HZIP functions
            // make.
            result = *(int*)handleData == 1;
        }
        return result;
    }

    internal static unsafe void CalcDataVerSize(tagGDDataVer* pGDDataVer, int nNum)
    {
        long size = 0L;
        // Walks the 1136-byte records from last to first. Records whose type at +260 is 2 add
        // their size at +1064 to a running total; any other record takes that total as its size if
        // its own is 0, and the total restarts.
        int i = nNum - 1;
        while (i >= 0)
        {
            tagGDDataVer* ver = (tagGDDataVer*)((nint)pGDDataVer + i * 1136);
            if (*(int*)((nint)ver + 260) == 2)
            {
                // For records [type 1 size 0, type 2 size 100, type 2 size 50], the total reaches
                // 150 and record 0 gets size 150.
                size += *(long*)((nint)ver + 1064);
            }
            else
            {
                if (*(long*)((nint)ver + 1064) == 0)
                {
                    *(long*)((nint)ver + 1064) = size;
                }
                size = 0L;
            }
            i--;
        }
    }

    internal static unsafe int CheckDataVer(CDevice* pDevice, char* pszSubPath, char* pszPndPath, tagGDDataVer* pDataVers, int nCityNum)
    {
        tagGDDataVer* ver = pDataVers;
        if (nCityNum <= 0 || ver == null)
        {
            return 0;
        }
        int i = 0;
        while (i < nCityNum)
        {
            // A record with an empty string at +1044 gets 1 at +1124 without being compared;
            // GetOperateID skips records marked 1.
            if (*(sbyte*)((nint)ver + 1044) == 0)
            {
                *(int*)((nint)ver + 1124) = 1;
            }
            else
            {
                // A nonzero device field at +3152 returns 0 at once, leaving this record and those
                // after it unchecked.
                if (*(int*)((nint)pDevice + 3152) != 0)
                {
                    return 0;
                }
                GetPCDataVer(pszSubPath, ver, (sbyte*)((nint)ver + 1084));
                GetPNDDataVer(pDevice, pszPndPath, ver, (sbyte*)((nint)ver + 1104));
                *(int*)((nint)ver + 1124) = CompareVer((sbyte*)((nint)ver + 1044), (sbyte*)((nint)ver + 1104));
            }

            i++;
            ver = (tagGDDataVer*)((nint)ver + 1136);
        }
        return 1;
    }

    internal static unsafe CGDLoad* CGDLoadConstruct(CGDLoad* self)
    {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        *(int*)((nint)self + 72) = 0;
        *(int*)((nint)self + 76) = 0;
        *(short*)((nint)self + 80) = 0;
        *(short*)((nint)self + 336) = 0;
        *(int*)((nint)self + 352) = 0;
        *(int*)((nint)self + 348) = 0;
        *(int*)((nint)self + 344) = 0;
        *(int*)((nint)self + 356) = 0;
        *(int*)((nint)self + 1396) = 0;
        return self;
    }

    internal static unsafe void CGDLoadDestruct(CGDLoad* self)
    {
        if (*(int*)((nint)self + 1396) != 0)
        {
            // Cancel runs first, then the loop polls every 100 ms until the running flag clears;
            // only something else clearing +1396 ends the wait.
            CGDLoadCancel(self);
            while (*(int*)((nint)self + 1396) != 0)
            {
                Sleep(100u);
            }
        }
        CGDLoadCloseHandles(self);
        if (*(int*)((nint)self + 356) != 0)
        {
            delete(*(void**)((nint)self + 356));
            *(int*)((nint)self + 356) = 0;
        }
    }

    internal static unsafe void CGDLoadCancel(CGDLoad* self)
    {
        *(int*)((nint)self + 72) = 1;
        if (*(int*)((nint)self + 352) != 0)
        {
            InternetCloseHandle(*(void**)((nint)self + 352));
            *(int*)((nint)self + 352) = 0;
        }
    }

    internal static unsafe void CGDLoadSetShow(CGDLoad* self, int bShow)
    {
        *(int*)((nint)self + 76) = bShow;
    }

    internal static unsafe void CGDLoadNotify(CGDLoad* self)
    {
        // An empty info text sends nothing.
        if (*(ushort*)((nint)self + 8) == 0)
        {
            return;
        }
        // wParam carries the address of the info text at +8 cast to 32 bits, so the receiver reads
        // the text from this object.
        SendMessage(*(HWND__**)self, (uint)*(int*)((nint)self + 4), (uint)(int)((nint)self + 8), 1);
    }

    internal static unsafe char* CGDLoadGetInfo(CGDLoad* self)
    {
        return (char*)((nint)self + 8);
    }

    internal static unsafe void CGDLoadSetInfo(CGDLoad* self, char* szInfo, int bShow)
    {
        // Updates are dropped after cancel, so late progress text does not overwrite a cancelled
        // state.
        if (*(int*)((nint)self + 72) != 0)
        {
            return;
        }
        // Copies at most 32 characters including the terminator; a message is sent only when both
        // the caller and the show flag at +76 ask for one.
        wcscpy_s((char*)((nint)self + 8), 32, szInfo);
        if (bShow != 0 && *(int*)((nint)self + 76) != 0)
        {
            SendMessage(*(HWND__**)self, (uint)*(int*)((nint)self + 4), (uint)(int)((nint)self + 8), 1);
        }
    }

    /// <summary>
    /// szWebLoc is filled only when CGDLoadSetWebLocation reports success. nLen is the capacity in
    /// characters.
    /// </summary>
    internal static unsafe int CGDLoadGetWebLocation(CGDLoad* self, char* szUrlPath, char* szWebLoc, int nLen)
    {
        int result;
        if (CGDLoadSetWebLocation(self, szUrlPath) == 0)
        {
            result = 0;
        }
        else
        {
            // The location that CGDLoadSetWebLocation stored at +360 is copied out.
            wcscpy_s(szWebLoc, (uint)nLen, (char*)((nint)self + 360));
            result = 1;
        }
        return result;
    }

    internal static unsafe uint CGDLoadGetState(CGDLoad* self)
    {
        return (uint)*(int*)((nint)self + 1392);
    }

    internal static unsafe uint CGDLoadGetRunning(CGDLoad* self)
    {
        return (uint)*(int*)((nint)self + 1396);
    }

    internal static unsafe uint CGDLoadGetProgress(CGDLoad* self)
    {
        return (uint)*(int*)((nint)self + 1400);
    }

    internal static unsafe int CGDLoadCloseHandles(CGDLoad* self)
    {
        // Closes the handles at +352, +348 and +344 in that order and zeroes each, so a repeat
        // call or an earlier CGDLoadCancel never closes one twice; the result is always 1.
        if (*(int*)((nint)self + 352) != 0)
        {
            InternetCloseHandle(*(void**)((nint)self + 352));
            *(int*)((nint)self + 352) = 0;
        }
        if (*(int*)((nint)self + 348) != 0)
        {
            InternetCloseHandle(*(void**)((nint)self + 348));
            *(int*)((nint)self + 348) = 0;
        }
        if (*(int*)((nint)self + 344) != 0)
        {
            InternetCloseHandle(*(void**)((nint)self + 344));
            *(int*)((nint)self + 344) = 0;
        }
        return 1;
    }

    internal static unsafe char* wcschr(char* _Str, [MarshalAs(UnmanagedType.U2)] char _Ch)
    {
        return NativeWcsChr(_Str, _Ch);
    }

    internal static unsafe int SendMessage(HWND__* hWnd, uint Msg, uint wParam, int lParam)
    {
        return SendMessageW(hWnd, Msg, wParam, lParam);
    }

    internal static unsafe int GetOperateID(tagGDDataVer* pDataVers, int nCityNum, int nLoc, int* aFootID)
    {
        *aFootID = -1;
        // The check flags are 4-byte ints at +1128, one per location index nLoc. The first record
        // that is flagged there and not marked 1 at +1124 is returned through aFootID, with -1 and
        // 0 when none qualifies.
        for (int i = 0; i < nCityNum; i++)
        {
            if (*(int*)((nint)pDataVers + i * 1136 + 1128 + nLoc * 4) == 0)
            {
                continue;
            }
            if (*(int*)((nint)pDataVers + i * 1136 + 1124) == 1)
            {
                continue;
            }
            *aFootID = i;
            return 1;
        }
        return 0;
    }

    internal static unsafe void ChangeCheck(tagGDDataVer* pDataVers, int nCityNum, int nLoc, int aFootID)
    {
        *(int*)((nint)pDataVers + aFootID * 1136 + 1128 + nLoc * 4) = 0;
        if (*(int*)((nint)pDataVers + aFootID * 1136 + 260) == 1)
        {
            return;
        }
        int i;
        // Finds the nearest type-1 record at or before aFootID, then scans the records after it up
        // to the next type-1 record. The first record's flag is set to whether any of them is
        // still flagged.
        for (i = aFootID; i >= 0; i--)
        {
            if (*(int*)((nint)pDataVers + i * 1136 + 260) == 1)
            {
                break;
            }
        }
        int groupIndex = i;
        bool hasChecked = false;
        for (i = i + 1; i < nCityNum; i++)
        {
            if (*(int*)((nint)pDataVers + i * 1136 + 260) == 1)
            {
                break;
            }
            if (*(int*)((nint)pDataVers + i * 1136 + 1128 + nLoc * 4) != 0)
            {
                hasChecked = true;
                break;
            }
        }
        *(int*)((nint)pDataVers + groupIndex * 1136 + 1128 + nLoc * 4) = (hasChecked ? 1 : 0);
    }

    internal static unsafe int MoveFile(char* lpExistingFileName, char* lpNewFileName)
    {
        return MoveFileW(lpExistingFileName, lpNewFileName);
    }

    [return: MarshalAs(UnmanagedType.U2)]
    internal static char GetUDiskChar(uint aDiskMask)
    {
        char i = 'A';
        // The lowest set bit picks the letter, with bit 0 as 'A', so a mask of 0x10 gives 'E'. The
        // loop stops at 'Z' without testing it, so a mask with no bit below 'Z' also returns 'Z'.
        while (i < 'Z')
        {
            if ((aDiskMask & 1U) != 0U)
            {
                break;
            }
            aDiskMask >>= 1;
            i++;
        }
        return i;
    }

    internal static unsafe CUDisk* GetUDisk(uint aDiskMask)
    {
        return GetUDisk(GetUDiskChar(aDiskMask));
    }

    internal static void MoveUDisk(uint aDiskMask)
    {
        MoveUDisk(GetUDiskChar(aDiskMask));
    }

    internal static unsafe int GetVerInfo(int nDataType, sbyte* szVer, char* szInfo, int nLen)
    {
        int result;
        if (nDataType != 0)
        {
            result = 1;
        }
        else
        {
            // Only data type 0 fills szInfo; any other type returns 1 and leaves it untouched.
            result = GetMapVerInfo(szVer, szInfo, nLen);
        }
        return result;
    }

    internal static unsafe long CDeviceGetDataSize(CDevice* self)
    {
        // Total data size is the sum of the two 64-bit counters at +3136 and +3144.
        return *(long*)((nint)self + 3136) + *(long*)((nint)self + 3144);
    }

    internal static unsafe int CDeviceConnect(CDevice* self)
    {
        // The CDevice methods for local paths forward to the Pc helpers. Connect, read, copy, move
        // and every remote method return fixed values without doing any work.
        return 0;
    }

    internal static unsafe int CDeviceReadFile(CDevice* self, char* szFilePath, sbyte* buf, int nBegin, int nBufLen)
    {
        return 0;
    }

    internal static unsafe uint CDeviceGetFileAttributes(CDevice* self, char* szFileName)
    {
        return GetFileAttributesW(szFileName);
    }

    internal static unsafe uint CDeviceGetRemoteFileAttributes(CDevice* self, char* szFileName)
    {
        // uint.MaxValue equals INVALID_FILE_ATTRIBUTES, so a remote file always reads as not found
        // to callers that test for it.
        return uint.MaxValue;
    }

    internal static unsafe long CDeviceGetFileSize(CDevice* self, char* szFolderName)
    {
        return PcGetFileSize(szFolderName);
    }

    internal static unsafe long CDeviceGetRemoteFileSize(CDevice* self, char* szFolderName)
    {
        return 0;
    }

    internal static unsafe int CDeviceGetFreeSpace(CDevice* self, char* szDirectoryName, long* pnTotalMB, long* pnFreeMB)
    {
        return PcGetFreeSpace(szDirectoryName, pnTotalMB, pnFreeMB);
    }

    internal static unsafe int CDeviceGetRemoteFreeSpace(CDevice* self, char* szDirectoryName, long* pnTotalMB, long* pnFreeMB)
    {
        return 0;
    }

    internal static unsafe int CDeviceCreateFolder(CDevice* self, char* szFolderName)
    {
        return PcCreateFolder(szFolderName);
    }

    internal static unsafe int CDeviceCreateRemoteFolder(CDevice* self, char* szFolderName)
    {
        return 0;
    }

    internal static unsafe int CDeviceDeleteFile(CDevice* self, char* szFileName)
    {
        return PcDeleteFile(szFileName);
    }

    internal static unsafe int CDeviceDeleteRemoteFile(CDevice* self, char* szFileName)
    {
        return 0;
    }

    internal static unsafe int CDeviceDeleteFolder(CDevice* self, char* szFolderName, char* szFileType)
    {
        return PcDeleteFolder(szFolderName, szFileType);
    }

    internal static unsafe int CDeviceDeleteRemoteFolder(CDevice* self, char* szFolderName, char* szFileType)
    {
        return 0;
    }

    internal static unsafe int CDeviceCopyFile(CDevice* self, char* szFrom, char* szTo, int bProgress)
    {
        return 0;
    }

    internal static unsafe int CDeviceCopyFolder(CDevice* self, char* szFrom, char* szTo, int bProgress)
    {
        return 0;
    }

    internal static unsafe int CDeviceMoveFile(CDevice* self, char* szFrom, char* szTo)
    {
        return 0;
    }

    internal static unsafe int CDeviceMoveFolder(CDevice* self, char* szFrom, char* szTo)
    {
        return 0;
    }

    internal static unsafe uint CUDiskGetFileAttributes(CUDisk* self, char* szFileName)
    {
        // The CUDisk methods ignore self and work on the local path through the same Pc helpers as
        // CDevice.
        return GetFileAttributesW(szFileName);
    }

    internal static unsafe long CUDiskGetFileSize(CUDisk* self, char* szFolderName)
    {
        return PcGetFileSize(szFolderName);
    }

    internal static unsafe int CUDiskGetFreeSpace(CUDisk* self, char* szDirectoryName, long* pnTotalMB, long* pnFreeMB)
    {
        return PcGetFreeSpace(szDirectoryName, pnTotalMB, pnFreeMB);
    }

    internal static unsafe int CUDiskCreateFolder(CUDisk* self, char* szFolderName)
    {
        return PcCreateFolder(szFolderName);
    }

    internal static unsafe int CUDiskDeleteFile(CUDisk* self, char* szFileName)
    {
        return PcDeleteFile(szFileName);
    }

    internal static unsafe int CUDiskDeleteFolder(CUDisk* self, char* szFolderName, char* szFileType)
    {
        return PcDeleteFolder(szFolderName, szFileType);
    }

    internal static unsafe int CopyFile(char* lpExistingFileName, char* lpNewFileName, int bFailIfExists)
    {
        // A nonzero bFailIfExists makes CopyFileW fail rather than overwrite an existing target.
        return CopyFileW(lpExistingFileName, lpNewFileName, bFailIfExists);
    }
}
