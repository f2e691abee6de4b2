using System.Runtime.InteropServices;

namespace Ixtelin.SystemOptimize
{
    /// <summary>
    /// [For Internal Use] Imports of native methods.
    /// </summary>
    internal class NativeSystemOptimizeImport
    {
        [DllImport("SystemOptimize.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int InitModule(string dataBaseFile, string logDir);

        [DllImport("SystemOptimize.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int FreeModule();

        [DllImport("SystemOptimize.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int OptimizeStatus(TweakCallback callBack);

        [DllImport("SystemOptimize.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int StartTweak(string strTweakCategory);

        [DllImport("SystemOptimize.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int RestoreToBeforeOptimize();

        [DllImport("SystemOptimize.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int RestoreToWindowsDefault();
    }
}
