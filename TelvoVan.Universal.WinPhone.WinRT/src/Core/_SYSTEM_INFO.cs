/*
 * Mirrors the Win32 SYSTEM_INFO structure field for field, so native calls can fill it; these
 * fields must keep this order and these widths for the layout to match.
 */
using System;

namespace TelvoVan.Universal.WinPhone.WinRT.Core
{
    internal struct _SYSTEM_INFO
    {
        public ushort wProcessorArchitecture;
        public ushort wReserved;
        public uint dwPageSize;
        public IntPtr lpMinimumApplicationAddress;
        public IntPtr lpMaximumApplicationAddress;
        public UIntPtr dwActiveProcessorMask;
        public uint dwNumberOfProcessors;
        public uint dwProcessorType;
        public uint dwAllocationGranularity;
        public ushort wProcessorLevel;
        public ushort wProcessorRevision;
    }
}
