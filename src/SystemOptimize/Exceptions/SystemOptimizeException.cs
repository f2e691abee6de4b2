/*
 * Two exception types: one for misuse of the manager, such as calls made in the wrong state, and
 * one for nonzero return codes from native calls.
 */
using System;

namespace Ixtelin.SystemOptimize.Exceptions
{
    public class SystemOptimizeException : Exception
    {
        public SystemOptimizeException(string msg)
            : base(msg)
        {
        }
    }

    public class SystemOptimizeNativeException : Exception
    {
        public SystemOptimizeNativeException(string msg)
            : base(msg)
        {
        }
    }

}
