// Stand-in for the Windows NT kernel calls, which these machines lack. It answers from this
// machine's clock, operating system version and physical memory.
namespace Valvinex {
    using System;
    using Microsoft.VisualBasic.Devices;

    public static class Kernel {
        const uint STATUS_SUCCESS = 0;

        public static uint GetSystemTime(out int Day, out int Month, out int Year, out int Hour, out int Minute, out int Second) {
            DateTime Now = DateTime.UtcNow;
            Day = Now.Day;
            Month = Now.Month;
            Year = Now.Year;
            Hour = Now.Hour;
            Minute = Now.Minute;
            Second = Now.Second;
            return STATUS_SUCCESS;
        }

        /// <summary>
        /// CSDVersion is the service pack number that Environment.OSVersion names, 0 without one.
        /// </summary>
        public static uint NtGetVersionFromPeb(out uint MajorVersion, out uint MinorVersion, out uint BuildNumber, out uint CSDVersion) {
            OperatingSystem OS = Environment.OSVersion;
            MajorVersion = (uint)OS.Version.Major;
            MinorVersion = (uint)OS.Version.Minor;
            // Build is -1 where the version names none.
            BuildNumber = (uint)Math.Max(OS.Version.Build, 0);
            uint.TryParse(OS.ServicePack.Replace("Service Pack", string.Empty).Trim(), out CSDVersion);
            return STATUS_SUCCESS;
        }

        public static uint QueryMemoryInformation(out uint NumberOfPhysicalPages, out uint NumberOfAvailablePages, out uint PageSize) {
            ComputerInfo Info = new ComputerInfo();
            PageSize = (uint)Environment.SystemPageSize;
            NumberOfPhysicalPages = (uint)(Info.TotalPhysicalMemory / PageSize);
            NumberOfAvailablePages = (uint)(Info.AvailablePhysicalMemory / PageSize);
            return STATUS_SUCCESS;
        }
    }
}
