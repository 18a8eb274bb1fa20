/*
 * Collects Windows system facts in two ways: WMI queries through System.Management for operating
 * system, processor and product details, and kernel32 calls for processor instruction support and
 * process bitness. Each Get method runs one query, takes the first result, and stores it in a
 * public field (OsInfo, cpuInfo or productInfo). Those fields stay null until the matching Get
 * method has run. The feature checks turn P/Invoke failures into false, and IsOS64Bit resolves the
 * WOW64 query at run time.
 */
using System;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;

namespace TonicStandard
{
    class SysInfo
    {
        /// <summary>
        /// Matches the IsWow64Process signature so that the export located by GetProcAddress can be
        /// called through a managed delegate.
        /// </summary>
        private delegate bool IsWow64ProcessDelegate([In] IntPtr handle, [Out] out bool isWow64Process);

        /// <summary>
        /// Null until GetOSVersion runs; it is replaced on every call.
        /// </summary>
        public OSInfo OsInfo;
        /// <summary>
        /// Null until GetProcessorInfo runs; it holds only the first processor the query returned.
        /// </summary>
        public CPUInfo cpuInfo;
        /// <summary>
        /// Null until GetProductInfo runs; it combines the product and computer-system queries.
        /// </summary>
        public ProductInfo productInfo;

        /// <summary>
        /// The numeric values are passed straight to IsProcessorFeaturePresent, so they must keep
        /// these exact numbers. They are not sequential: 4, 5 and 11 are absent.
        /// </summary>
        public enum ProcessorFeature : uint
        {
            /// <summary>
            /// On a Pentium, a floating-point precision error can occur in rare circumstances.
            /// </summary>
            FloatingPointPrecisionErrata = 0,

            /// <summary>
            /// Floating-point operations are emulated using a software emulator.
            /// </summary>
            FloatingPointEmulated = 1,

            /// <summary>
            /// The atomic compare and exchange operation (cmpxchg) is available.
            /// </summary>
            CompareExchangeDouble = 2,

            /// <summary>
            /// The MMX instruction set is available.
            /// </summary>
            InstructionsMMXAvailable = 3,

            /// <summary>
            /// The SSE instruction set is available.
            /// </summary>
            InstructionsXMMIAvailable = 6,

            /// <summary>
            /// The 3D-Now instruction set is available.
            /// </summary>
            Instruction3DNowAvailable = 7,

            /// <summary>
            /// The RDTSC instruction is available.
            /// </summary>
            InstructionRDTSCAvailable = 8,

            /// <summary>
            /// The processor is PAE-enabled.
            /// </summary>
            PAEEnabled = 9,

            /// <summary>
            /// The SSE2 instruction set is available.
            /// </summary>
            InstructionsXMMI64Available = 10,

            /// <summary>
            /// Data execution prevention is enabled. If this feature is enabled, the operating system supports the following features.
            /// OS                    Feature
            /// Windows XP with SP2   Data execution prevention (DEP).
            /// Windows Server 2003   Data execution prevention (DEP).
            /// Windows XP with SP1   "No-execute" page protection (NoExecute option).
            /// Windows Server 2003   "No-execute" page protection (NoExecute option).
            /// </summary>
            NXEnabled = 12,

            /// <summary>
            /// The SSE3 instruction set is available.
            /// </summary>
            InstructionsSSE3Available = 13,

            /// <summary>
            /// The atomic compare and exchange 128-bit operation (cmpxchg16b) is available.
            /// </summary>
            CompareExchange128 = 14,

            /// <summary>
            /// The atomic compare 64 and exchange 128-bit operation (cmp8xchg16) is available.
            /// </summary>
            Compare64Exchange128 = 15,

            /// <summary>
            /// The processor channels are enabled.
            /// </summary>
            ChannelsEnabled = 16
        }

        /// <summary>
        /// LoadLibrary and GetProcAddress let IsWow64Process be looked up dynamically, so a missing
        /// export yields a null delegate instead of an entry-point exception.
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        public static extern IntPtr LoadLibrary(string libraryName);
        [DllImport("kernel32", SetLastError = true)]
        public static extern IntPtr GetProcAddress(IntPtr hwnd, string procedureName);

        /// <summary>
        /// Returns the bitmask of extended processor state components the OS has enabled;
        /// HasAvxSupport tests one bit of it.
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        static extern Int64 GetEnabledXStateFeatures();

        /// <summary>
        /// The enum is marshalled as its uint value.
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        private static extern bool IsProcessorFeaturePresent(ProcessorFeature processorFeature);

        /// <summary>
        /// An 8-byte pointer means a 64-bit process, which implies a 64-bit OS. A 4-byte pointer is
        /// a 32-bit process, which counts as 64-bit only under WOW64: on 64-bit Windows that gives
        /// size 4 with isWow64 true, so the result is true.
        /// </summary>
        public bool IsOS64Bit()
        {
            if (IntPtr.Size == 8 ||
               (IntPtr.Size == 4 && Is32BitProcessOn64BitProcessor()))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns null when kernel32 cannot be loaded or does not export IsWow64Process; callers
        /// must handle null.
        /// </summary>
        private IsWow64ProcessDelegate GetIsWow64ProcessDelegate()
        {
            IntPtr handle = LoadLibrary("kernel32");

            if (handle != IntPtr.Zero)
            {
                IntPtr fnPtr = GetProcAddress(handle, "IsWow64Process");

                if (fnPtr != IntPtr.Zero)
                {
                    return (IsWow64ProcessDelegate)Marshal.GetDelegateForFunctionPointer(fnPtr, typeof(IsWow64ProcessDelegate));
                }
            }

            return null;
        }

        /// <summary>
        /// Answers false when the function is unavailable or the call itself fails, so uncertainty
        /// is reported as a plain 32-bit system.
        /// </summary>
        private bool Is32BitProcessOn64BitProcessor()
        {
            IsWow64ProcessDelegate fnDelegate = GetIsWow64ProcessDelegate();

            if (fnDelegate == null)
            {
                return false;
            }

            bool isWow64;
            // The current process handle is passed, so the answer describes this process.
            bool retVal = fnDelegate.Invoke(System.Diagnostics.Process.GetCurrentProcess().Handle, out isWow64);

            if (retVal == false)
            {
                return false;
            }

            return isWow64;
        }

        /// <summary>
        /// The catch turns P/Invoke failures, such as a missing DLL or entry point, into false.
        /// </summary>
        public bool HasSSE3Support()
        {
            try
            {
                return IsProcessorFeaturePresent(ProcessorFeature.InstructionsSSE3Available);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Windows reports SSE2 under the XMMI64 feature number.
        /// </summary>
        public bool HasSSE2Support()
        {
            try
            {
                return IsProcessorFeaturePresent(ProcessorFeature.InstructionsXMMI64Available);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Windows reports the original SSE set under the XMMI feature number.
        /// </summary>
        public bool HasSSESupport()
        {
            try
            {
                
               return IsProcessorFeaturePresent(ProcessorFeature.InstructionsXMMIAvailable);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Checks whether the OS has enabled AVX register state, not merely whether the processor
        /// has it. The mask constant is 1 &lt;&lt; 2 = 4, so a mask of 7 returns true and a mask of
        /// 3 returns false. A failing call returns false.
        /// </summary>
        public bool HasAvxSupport()
        {
        // these constants are not present in the .net framework...
        try { 
        const long XSTATE_MASK_AVX = (1L << 2);

        Int64 feature_mask = GetEnabledXStateFeatures();
        if ((feature_mask & XSTATE_MASK_AVX) != 0)
        {
                return true;
        }
        return false;
        }
        catch{
                return false;
        }
    }

         /// <summary>
         /// Reports the byte order of the running architecture.
         /// </summary>
         public bool IsLittleEndian()
          {
                return BitConverter.IsLittleEndian;
          }


        /// <summary>
        /// Maps Environment.OSVersion platform and version numbers to names; for example, Win32NT
        /// 6.1 gives "Win7/Win2008Server R2". Combinations not listed break out to "Unknown".
        /// </summary>
        public string GetOSVersionLegacy()
        {
            var os = Environment.OSVersion;
            switch (os.Platform)
            {
                case PlatformID.Win32S:
                    return "Win 3.1";
                case PlatformID.Win32Windows:
                    switch (os.Version.Minor)
                    {
                        case 0: return "Win95";
                        case 10: return "Win98";
                        case 90: return "WinME";
                    }
                    break;
                case PlatformID.Win32NT:
                    switch (os.Version.Major)
                    {
                        case 3: return "NT 3.51";
                        case 4: return "NT 4.0";
                        case 5:
                            switch (os.Version.Minor)
                            {
                                case 0: return "Win2000";
                                case 1: return "WinXP";
                                case 2: return "Win2003";
                            }
                            break;
                        case 6:
                            switch (os.Version.Minor)
                            {
                                case 0: return "Vista/Win2008Server";
                                case 1: return "Win7/Win2008Server R2";
                                case 2: return "Win8/Win2012Server";
                                case 3: return "Win8.1/Win2012Server R2";
                            }
                            break;
                        case 10:
                            return "Windows 10";
                    }
                    break;
                case PlatformID.WinCE:
                    return "Win CE";
            }
            return "Unknown";
        }

        /// <summary>
        /// Returns processor information
        /// </summary>
        /// <returns></returns>
        public String GetProcessorInfo()
        {
            // First() throws if the query returns no rows, and on a multi-socket machine only the
            // first processor is used; the usings dispose the searcher, collection and object.
            using (var searcher = new ManagementObjectSearcher("select * from Win32_Processor"))
            using (var results = searcher.Get())
            using (ManagementObject mo = results.Cast<ManagementObject>().First())
            {
                cpuInfo = new CPUInfo(mo);
                return (cpuInfo.Name);
            }
        }

        /// <summary>
        /// Returns system information
        /// </summary>
        /// <returns></returns>
        /// 
        public String GetOSVersion()
        {
 
            // Returns the trimmed caption joined to the version string with a space.
            using (var searcher = new ManagementObjectSearcher("select * from Win32_OperatingSystem"))
            using (var results = searcher.Get())
            using (ManagementObject OsInfoObject = results.Cast<ManagementObject>().First())
            {

            OsInfo = new OSInfo(OsInfoObject);
            return OsInfo.Name + " " + OsInfo.Version;
            }

        }
        /// <summary>
        /// Needs two queries because the vendor, version and UUID come from
        /// Win32_ComputerSystemProduct while the machine name comes from Win32_ComputerSystem.
        /// </summary>
        public String GetProductInfo()
        {
 
            using (var searcher = new ManagementObjectSearcher("select * from Win32_ComputerSystemProduct"))
            using (var results = searcher.Get())
            using (ManagementObject managementObj = results.Cast<ManagementObject>().First())
            {
 
            using (var searcher2 = new ManagementObjectSearcher("select * from Win32_ComputerSystem"))
            using (var results2 = searcher2.Get())
            using (ManagementObject managementObj2 = results2.Cast<ManagementObject>().First())
            {
 
            productInfo = new ProductInfo(managementObj, managementObj2);


            return productInfo.Name;
            }
            }

        }


        /// <summary>
        /// Plain holder filled once from the two WMI objects; each field is the named property cast
        /// to string.
        /// </summary>
        public class ProductInfo
        {
            public string Caption;
            public string Description;
            public string IdentifyingNumber;
            public string Name;
            public string SKUNumber;
            public string Vendor;
            public string Version;
            public string UUID;
            public string PCName;

            public ProductInfo(ManagementObject managementObject, ManagementObject cs)
            {
                // Casting a missing or null property gives a null string rather than throwing.
                Caption = (string)managementObject["Caption"];
                Description = (string)managementObject["Description"];
                IdentifyingNumber = (string)managementObject["IdentifyingNumber"];
                Name = (string)managementObject["Name"];
                SKUNumber = (string)managementObject["SKUNumber"];
                Vendor = (string)managementObject["Vendor"];
                Version = (string)managementObject["Version"];
                UUID = (string)managementObject["UUID"];
                // PCName is the only field read from the second, computer-system object.
                PCName = (string)cs["Name"];
            }
        }

        /// <summary>
        /// Holds the operating system details used in the diagnostics record.
        /// </summary>
        public class OSInfo
        {
            public string Name;
            public string Version;
            public uint MaxProcessCount;
            public ulong MaxProcessRAM;
            public string Architecture;
            public string SerialNumber;
            public string Manufacturer;

            public OSInfo(ManagementObject managementObject)
            {
                // The caption is trimmed of surrounding whitespace.
                Name = ((string)managementObject["Caption"]).Trim();
                Version = (string)managementObject["Version"];
                // These unboxing casts need the exact WMI types (uint32 to uint, uint64 to ulong);
                // a null value would throw here.
                MaxProcessCount = (uint)managementObject["MaxNumberOfProcesses"];
                MaxProcessRAM = (ulong)managementObject["MaxProcessMemorySize"];
                Architecture = (string)managementObject["OSArchitecture"];
                SerialNumber = (string)managementObject["SerialNumber"];
                Manufacturer = (string)managementObject["Manufacturer"];
            }
        }

        /// <summary>
        /// Holds details of one processor; the unboxing casts below expect uint16 and uint32 WMI
        /// values.
        /// </summary>
        public class CPUInfo
        {
            public string ID;
            public string Socket;
            public string Name;
            public string Description;
            public UInt16 AddressWidth;
            public UInt16 DataWidth;
            public UInt16 Architecture;
            public uint SpeedMHz;
            public uint BusSpeedMHz;
            public uint L2Cache;
            public uint L3Cache;
            public uint Cores;
            public uint Threads;

            public CPUInfo(ManagementObject managementObject)
            {
                ID = (string)managementObject["ProcessorId"];
                Socket = (string)managementObject["SocketDesignation"];
                Name = (string)managementObject["Name"];
                // Description is taken from the WMI Caption property, not from Description.
                Description = (string)managementObject["Caption"];
                AddressWidth = (UInt16)managementObject["AddressWidth"];
                DataWidth = (UInt16)managementObject["DataWidth"];
                Architecture = (UInt16)managementObject["Architecture"];
                // Maximum clock speed and external bus clock, both in MHz as WMI reports them.
                SpeedMHz = (uint)managementObject["MaxClockSpeed"];
                BusSpeedMHz = (uint)managementObject["ExtClock"];
                // Converted from KB to bytes, for example 256 becomes 262144. In the default
                // unchecked context, any size above 4194303 KB would wrap.
                L2Cache = (uint)managementObject["L2CacheSize"] * 1024; // KB to Byte
                L3Cache = (uint)managementObject["L3CacheSize"] * 1024; // KB to Byte
                // Cores counts physical cores, while Threads counts logical processors, so Threads
                // is larger when hyper-threading is active.
                Cores = (uint)managementObject["NumberOfCores"];
                Threads = (uint)managementObject["NumberOfLogicalProcessors"];
            }
        }
    }
}
