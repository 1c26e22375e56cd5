// Stand-in: declarations only. The C++ runtime start-up names and the embedded unzip's internals that
// Module1.cs names but that no job of this program reaches (map data travels unzipped, and the
// runtime start-up is Mono's). Methods are extern like their neighbours in Module1.cs, fields are
// plain, types are empty: nothing here is ever called.
using System;
using System.Runtime.CompilerServices;
using CrtImplementationDetails;

internal partial class Module1
{
    internal static bool processInitialized;
    internal static bool initialized;
    internal static bool nativeInitialized;
    internal static bool nativeRuntimeStarted;
    internal static int domainCount;
    internal static uint __exit_list_size;
    internal static unsafe delegate*<void>* __onexitbegin_m;
    internal static unsafe delegate*<void>* __onexitend_m;
    internal static __enative_startup_state __native_startup_state;
    internal static uint __native_dllmain_reason = uint.MaxValue;
    internal static uint __native_vcclrit_reason = uint.MaxValue;

    /// <summary>
    /// HasPerProcess through _exit_callback have no body in this stub; in the C++/CLI runtime they
    /// carry out the module's start-up, lock and exit handling.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern bool HasPerProcess();
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern bool HasNative();
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void InitializeDefaultDomainInternal();
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void InitializeLanguageSupportInternal(LanguageSupport* languageSupport);
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void UninitializeDefaultDomain();
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void SetLockObjectInternal(object value);
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern object GetLockObject();
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void DestroyLock();
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void _app_exit_callback();
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void _exit_callback();

    /// <summary>
    /// The unzip routines also have no body here, whereas the real unzip code opens an archive and
    /// finds, reads and inflates its entries.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe HZIP__* OpenZipInternal(void* z, uint len, uint flags, sbyte* password);
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe uint TUnzipSetUnzipBaseDir(TUnzip* self, char* dir);
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe uint TUnzipGet(TUnzip* self, int index, ZIPENTRY* ze);
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe uint TUnzipFind(TUnzip* self, char* name, bool ic, int* index, ZIPENTRY* ze);
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe uint TUnzipUnzip(TUnzip* self, int index, void* dst, uint len, uint flags);
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int unzlocal_GetCurrentFileInfoInternal(unz_s* file, unz_file_info_s* pfile_info, unz_file_info_internal_s* pfile_info_internal, sbyte* szFileName, uint fileNameBufferSize, void* extraField, uint extraFieldBufferSize, sbyte* szComment, uint commentBufferSize);
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe uint lufread(void* ptr, uint size, uint n, LUFILE* stream);
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void Uupdate_keys(uint* keys, sbyte c);
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int inflateEnd(z_stream_s* strm);
}

internal enum __enative_startup_state
{
    __uninitialized,
    __initializing,
    __initialized
}

namespace CrtImplementationDetails
{
    internal class Progress
    {
        internal enum State
        {
            Uninitialized,
            Started,
            Completed
        }
    }
}

internal class ThisModule { }
internal struct LanguageSupport { }
internal struct GcRoot { }

internal struct HWND__ { }
internal struct HINSTANCE__ { }
internal struct HZIP__ { }
internal struct _iobuf { }
internal struct _OVERLAPPED { }
internal struct _SECURITY_ATTRIBUTES { }
internal struct _EXCEPTION_POINTERS { }
internal struct LUFILE { }
internal struct unz_s { }
internal struct TUnzip { }
internal struct TUnzipHandleData { }
internal struct ZIPENTRY { }
internal struct tm_unz_s { }
internal struct unz_file_info_s { }
internal struct unz_file_info_internal_s { }
internal struct file_in_zip_read_info_s { }
internal struct z_stream_s { }
