/*
 * Declares the entry points of the native tweak module. Every function uses stdcall, passes
 * strings as UTF-16 and returns an integer code that the wrapper treats as success only when it is
 * zero. Scan status comes back through a callback delegate instead of a return value.
 */
using System;
using System.Runtime.InteropServices;

namespace Ixtelin.SystemOptimize
{
    /// <summary>
    /// Marshaled as a stdcall function pointer, so the native side can pass a UTF-16 XML string
    /// back into managed code.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    delegate void TweakCallback(string xml);

    [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    delegate void NativeDllCrashedCallback(string minidumpFilePath);

    /// <summary>
    /// Named result codes. Success is 0, the value the wrapper checks for. Members without an
    /// explicit value count on from the previous one, so Exception is 1 and InvalidLink is 11.
    /// </summary>
    enum TweakLibResults
    {
        Success =0,
        Exception,
        Unknown,
        Busy,
        IsNotinitialized ,
        True ,
        False ,

        FileNotExist = 10,
        InvalidLink ,		
        InvalidDir ,		
        IsUninstallApp ,	
        InvalidField ,		
        InvalidParams ,		
        InvalidCode ,
        ErrorInvalidFileFormat,
        BufferTooSmall = 20,
        InvalidXml,

        GameAlreadyAdded = 30,

        DownloadFailed = 41,
        EmptyUpdateerIni = 90,
        CrypteNotFind = 91
    };

    /// <summary>
    /// [For Internal Use] Imports of native methods.
    /// </summary>
    internal class NativeSystemOptimizeImport
    {
        /// <summary>
        /// With CharSet.Unicode, LPTStr marshals each path as a null-terminated UTF-16 string.
        /// </summary>
        [DllImport("Tweaks.dll", EntryPoint = "__InitModule", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 InitModule([In, MarshalAs(UnmanagedType.LPTStr)] String dataFilePath, [In, MarshalAs(UnmanagedType.LPTStr)] String logDir);

        [DllImport("Tweaks.dll", EntryPoint = "__FreeModule", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern int FreeModule();

        [DllImport("Tweaks.dll", EntryPoint = "__StartTweak", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern int StartTweak([In, MarshalAs(UnmanagedType.LPTStr)] String data);

        [DllImport("Tweaks.dll", EntryPoint = "__RestoreToBeforeOptimize", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern int RestoreToBeforeOptimize();

        [DllImport("Tweaks.dll", EntryPoint = "__RestoreToWindowsDefault", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern int RestoreToWindowsDefault();

        /// <summary>
        /// The scan XML is delivered through cb during this call, and the return code reports
        /// whether the call itself succeeded.
        /// </summary>
        [DllImport("Tweaks.dll", EntryPoint = "__OptimizeStatus", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern int OptimizeStatus(TweakCallback cb);
    }
}
