// Stand-in: declarations only. The C++ runtime start-up names and the embedded unzip's internals that
// Module1.cs names but that no job of this program reaches (map data travels unzipped, and the
// runtime start-up is Mono's). Methods are extern like their neighbours in Module1.cs, fields are
// plain, types are empty: nothing here is ever called.
using System;
using System.Runtime.CompilerServices;
using g;

internal partial class Module1
{
    internal static bool fx;
    internal static bool fy;
    internal static bool fz;
    internal static bool gi;
    internal static int ga;
    internal static uint gm;
    internal static unsafe delegate*<void>* gn;
    internal static unsafe delegate*<void>* go;
    internal static __enative_startup_state __native_startup_state;
    internal static uint __native_dllmain_reason = uint.MaxValue;
    internal static uint __native_vcclrit_reason = uint.MaxValue;

    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern bool yk();
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern bool yl();
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void yo();
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void zc(LanguageSupport* languageSupport);
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void zg();
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void zs(object value);
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern object zt();
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void zu();
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void _app_exit_callback();
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void _exit_callback();

    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe HZIP__* OpenZipInternal(void* z, uint len, uint flags, sbyte* password);
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe uint aau(TUnzip* self, char* dir);
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe uint aav(TUnzip* self, int index, ZIPENTRY* ze);
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe uint aaw(TUnzip* self, char* name, bool ic, int* index, ZIPENTRY* ze);
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe uint aax(TUnzip* self, int index, void* dst, uint len, uint flags);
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

namespace g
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
internal struct k { }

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
