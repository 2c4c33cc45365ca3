/*
 * Exposes the kernel's high-resolution performance counter, whose current count is written into
 * the ref argument.
 */
using System.Runtime.InteropServices;

namespace BRIRAVAN
{
        public class Win32
        {
                public Win32()
                {
                }
                [DllImport("kernel32.dll")]
                public static extern short QueryPerformanceCounter(ref long x);
        }
}
