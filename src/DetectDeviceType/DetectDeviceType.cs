/*
 * Probes a connected Windows CE device over RAPI once, inside the constructor, and caches the
 * results in read-only properties. It checks for .NET Compact Framework and OpenNETCF assemblies
 * in the device's \Windows folder, reads the OS version as a double, and maps the processor
 * architecture to platform and processor enums. If there is no RAPI object or no device, the
 * constructor returns early and every property keeps its default.
 */
using System;
using System.Globalization;
using OpenNETCF.Desktop.Communication;
using System.Windows.Forms;


namespace DetectDeviceType
{
	/// <summary>
	/// Class to Determine the device System Ver, Platform and .NetCF Ver 
	/// </summary>
	public class DetectDeviceType
	{
		/// <summary>
		/// Stays null after an early constructor return; the probe methods dereference it, so they
		/// may run only after it is assigned.
		/// </summary>
		RAPI rapi;

		WinCEVersionEnum winCEVersion = WinCEVersionEnum.Unknown;
		public WinCEVersionEnum WinCEVersion
		{
			get { return winCEVersion; }
		}

		bool foundDotNetCF = false;
		public bool CompactFrameworkIsPresent
		{
			get { return foundDotNetCF; }
		}

		bool foundSDF = false;
		public bool SmartDeviceFrameworkIsPresent
		{
			get { return foundSDF; }
		}

		string dotNetCFVersion = null;
		public string CompactFrameworkVersion
		{
			get { return dotNetCFVersion; }
		}

		double osVersion = 0;
		public double OSVersion
		{
			get { return osVersion; }
		}
		
		PlatformEnum platform = PlatformEnum.Unknown;
		public PlatformEnum Platform
		{
			get { return platform; }
		}

		ProcessorEnum processor = ProcessorEnum.Unknown;
		public ProcessorEnum Processor
		{
			get { return processor; }
		}

		ProcessorArchitecture processorArch;
		public ProcessorArchitecture ProcessorArch
		{
			get { return processorArch; }
		}

		int processorLevel = 0;
		public int ProcessorLevel
		{
			get { return processorLevel; }
		}






		public DetectDeviceType(RAPI rapi)
		{
			if (rapi == null || !rapi.DevicePresent)
				return;
			this.rapi = rapi;
			GetDotNetCompactFrameworkVersion();
			GetSmartDeviceFrameworkVersion();
			GetDeviceVersion();
			// Runs after GetDeviceVersion has set osVersion: exactly 3.0 maps to ppc3, 4.1 or
			// higher maps to wce4, and anything else, such as 4.0, stays Unknown.
			GetDeviceSystemInfo();

			// Determine the CE Version
			if (osVersion == 3.0)
				winCEVersion = WinCEVersionEnum.ppc3;
			else if (osVersion >= 4.1)
				winCEVersion = WinCEVersionEnum.wce4;
		}


		void GetDeviceVersion()
		{
			OSVERSIONINFO osVersionInfo;
			rapi.GetDeviceVersion(out osVersionInfo);
			// Major 4 and minor 20 give the string "4.20", which parses to 4.2; InvariantCulture
			// keeps '.' as the decimal separator whatever the host locale is.
			osVersion = double.Parse(osVersionInfo.dwMajorVersion + "." + osVersionInfo.dwMinorVersion, CultureInfo.InvariantCulture);
		}

		void GetDeviceSystemInfo()
		{
			SYSTEM_INFO sysInfo;
			rapi.GetDeviceSystemInfo(out sysInfo);
			this.processorArch = sysInfo.wProcessorArchitecture;
			this.processorLevel = sysInfo.wProcessorLevel;
			switch (processorArch)
			{
				#region x86
				case ProcessorArchitecture.wpaIntel:
					platform = PlatformEnum.x86;
					processor = ProcessorEnum.X86;
					break;
				#endregion
				#region MIPS
				case ProcessorArchitecture.wpaMIPS:
					platform = PlatformEnum.MIPS;
					// MIPS processor levels 3, 4 and 5 select a variant; any other level leaves
					// the processor Unknown while the platform stays MIPS.
					switch (processorLevel)
					{
						case 3:
							processor = ProcessorEnum.MIPS16; break;
						case 4:
							processor = ProcessorEnum.MIPSII; break;
						case 5:
							processor = ProcessorEnum.MIPSIV; break;
						default:
							processor = ProcessorEnum.Unknown; break;
					}
					break;
				#endregion
				#region ARM
				case ProcessorArchitecture.wpaARM:
					platform = PlatformEnum.ARM;
					processor = ProcessorEnum.ARMV4;
					break;
				#endregion
				#region SH3
				case ProcessorArchitecture.wpaSHx:
					platform = PlatformEnum.SH3;
					// Level 3 gives SH3 and any other level gives SH4, but the platform is SH3
					// either way.
					if (processorLevel == 3)
						processor = ProcessorEnum.SH3;
					else
						processor = ProcessorEnum.SH4;
					break;
				#endregion
				#region default
				default:
					platform = PlatformEnum.Unknown;
					processor = ProcessorEnum.Unknown;
					break;
				#endregion
			}
		}

		void GetDotNetCompactFrameworkVersion()
		{
			dotNetCFVersion = null;
			foundDotNetCF = false;
			// Any GAC_mscorlib file counts as the framework being installed; a null list leaves
			// both fields at not found.
			FileList fileList = rapi.EnumFiles(@"\Windows\GAC_mscorlib_*.dll");
			if (fileList == null)
				return;
			if (fileList.Count > 0)
			{
				CERegistryKey cerk = CERegistry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\.NETCompactFramework");
				// Takes the first value name under the key as the version, trimming trailing NULs;
				// a missing key or no values falls through to the fixed "1.0.2268.0".
				foreach (string s in cerk == null ? new string[0] : cerk.GetValueNames())
				{
					dotNetCFVersion = s.TrimEnd('\0');
					foundDotNetCF = true;
					return;
				}
				dotNetCFVersion = "1.0.2268.0";
				foundDotNetCF = true;
			}
		}

		void GetSmartDeviceFrameworkVersion()
		{
			foundSDF = false;
			FileList fileList = rapi.EnumFiles(@"\Windows\GAC_OPENNETCF_*.dll");
			if (fileList == null)
				return;
			// Only presence is recorded; no OpenNETCF version is read.
			foundSDF = fileList.Count > 0;
		}



		public enum WinCEVersionEnum
		{
			Unknown = 0,
			ppc3 = 1,
			wce4 = 2,
		}

		public enum PlatformEnum
		{
			Unknown = 0,
			x86 = 1,
			MIPS = 2,
			SH3 = 3,
			ARM = 4,
		}


		public enum ProcessorEnum
		{
			Unknown = 0,
			ARMV4 = 1,
			ARMV4I = 2,
			ARMV4T = 3,
			SH3 = 4,
			SH4 = 5,
			MIPS16 = 6,
			MIPSII = 7,
			MIPSII_FP = 8,
			MIPSIV = 9,
			MIPSIV_FP = 10,
			X86 = 11,
		}
	}
}
