/*
 * Wraps psapi and kernel32 calls for the current process: GetPIDMemInfo fills a memory-counter
 * struct for it, and the public EmptyWorkingSet and SetProcessWorkingSetSize imports let callers
 * trim its working set.
 */
using System;
using System.Runtime.InteropServices;

namespace talsaVia
{
    class MemoryInfo
    {
        /// <summary>
        /// Ten 4-byte fields take 40 bytes, and the explicit Size of 5 * 8 fixes the struct at the
        /// same 40.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 5 * 8)]

        public struct PROCESS_MEMORY_COUNTERS
        {
            public uint cb;
            public uint PageFaultCount;
            public uint PeakWorkingSetSize;
            public uint WorkingSetSize;
            public uint QuotaPeakPagedPoolUsage;
            public uint QuotaPagedPoolUsage;
            public uint QuotaPeakNonPagedPoolUsage;
            public uint QuotaNonPagedPoolUsage;
            public uint PagefileUsage;
            public uint PeakPagefileUsage;
        }

        [DllImport("psapi.dll", SetLastError = true)]
        private static extern bool GetProcessMemoryInfo(IntPtr hProcess, out PROCESS_MEMORY_COUNTERS counters, uint size);
        [DllImport("kernel32.dll")]
        private static extern IntPtr GetCurrentProcess();

        [DllImport("psapi")]
        public static extern bool EmptyWorkingSet(IntPtr hProcess);

        [DllImport("kernel32.dll")]
        public static extern bool SetProcessWorkingSetSize(IntPtr process, int minSize, int maxSize);

        public static bool GetPIDMemInfo(out PROCESS_MEMORY_COUNTERS memoryCounters)
        {
            PROCESS_MEMORY_COUNTERS _memoryCounters = new PROCESS_MEMORY_COUNTERS();

            try
            {
                IntPtr pHandle = GetCurrentProcess();
                // cb is set to the marshaled size, 40, and passed as the size of the buffer the
                // native call may fill.
                memoryCounters.cb = (uint)Marshal.SizeOf(_memoryCounters);

                // Every path (success, API failure or exception) assigns the out value, but only
                // success returns true; after an exception the counters are all zero.
                if (GetProcessMemoryInfo(pHandle, out _memoryCounters, memoryCounters.cb))
                {
                    memoryCounters = _memoryCounters;
                    return true;
                }
                else
                {
                    memoryCounters = _memoryCounters;
                    return false;
                }
            }
            catch
            {
                memoryCounters = _memoryCounters;
                return false;
            } 
        } 
    }
}
