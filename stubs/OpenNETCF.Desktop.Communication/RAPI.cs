// Stand-in for the OpenNETCF.Desktop.Communication library and for the Windows CE device it reaches
// over ActiveSync: the device is the folder named by the environment variable RAPI_DEVICE.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;

namespace OpenNETCF.Desktop.Communication
{
	public delegate void RAPIConnectedHandler();

	public enum ProcessorArchitecture
	{
		wpaIntel = 0,
		wpaMIPS = 1,
		wpaSHx = 4,
		wpaARM = 5,
	}

	public struct OSVERSIONINFO
	{
		public int dwMajorVersion;
		public int dwMinorVersion;
	}

	public struct SYSTEM_INFO
	{
		public ProcessorArchitecture wProcessorArchitecture;
		public int wProcessorLevel;
	}

	public class FileList
	{
		string[] names;

		internal FileList(string[] names)
		{
			this.names = names;
		}

		public int Count
		{
			get { return names.Length; }
		}
	}

	/// <summary>
	/// Remote API to the device folder: its device.txt holds the device's name=value settings,
	/// a device path such as \Windows\x.dll is Windows/x.dll in it.
	/// </summary>
	public class RAPI
	{
		public event RAPIConnectedHandler RAPIConnected;
		public event RAPIConnectedHandler RAPIDisconnected;

		Timer watch;

		internal static string DeviceFolder
		{
			get { return Environment.GetEnvironmentVariable("RAPI_DEVICE"); }
		}

		public bool DevicePresent
		{
			get { return !string.IsNullOrEmpty(DeviceFolder) && Directory.Exists(DeviceFolder); }
		}

		/// <summary>
		/// Starts a fresh watch of the device, about once a second, and returns at once. RAPIConnected is
		/// raised when the device is there, RAPIDisconnected when it goes, which ends the watch; both on the
		/// SynchronizationContext of the caller.
		/// </summary>
		public void Connect(bool sync, int timeout)
		{
			SynchronizationContext context = SynchronizationContext.Current ?? new SynchronizationContext();
			bool connected = false;
			Timer timer = null;
			timer = new Timer(delegate
			{
				lock (timer)
				{
					if (this.DevicePresent == connected)
						return;
					connected = !connected;
					RAPIConnectedHandler handler = connected ? this.RAPIConnected : this.RAPIDisconnected;
					if (!connected)
						timer.Dispose();
					if (handler != null)
						context.Post(delegate { handler(); }, null);
				}
			});
			this.watch = timer;
			timer.Change(0, 1000);
		}

		public FileList EnumFiles(string fileName)
		{
			string path = Path.Combine(DeviceFolder, fileName.TrimStart('\\').Replace('\\', '/'));
			string folder = Path.GetDirectoryName(path);
			if (!Directory.Exists(folder))
				return null;
			Regex pattern = new Regex("^" + Regex.Escape(Path.GetFileName(path)).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase);
			List<string> names = new List<string>();
			foreach (string file in Directory.GetFiles(folder))
			{
				if (pattern.IsMatch(Path.GetFileName(file)))
					names.Add(Path.GetFileName(file));
			}
			return new FileList(names.ToArray());
		}

		public void GetDeviceVersion(out OSVERSIONINFO versionInfo)
		{
			Dictionary<string, string> settings = ReadSettings();
			versionInfo.dwMajorVersion = int.Parse(settings["MajorVersion"]);
			versionInfo.dwMinorVersion = int.Parse(settings["MinorVersion"]);
		}

		public void GetDeviceSystemInfo(out SYSTEM_INFO systemInfo)
		{
			Dictionary<string, string> settings = ReadSettings();
			systemInfo.wProcessorArchitecture = (ProcessorArchitecture)Enum.Parse(typeof(ProcessorArchitecture), settings["ProcessorArchitecture"]);
			systemInfo.wProcessorLevel = int.Parse(settings["ProcessorLevel"]);
		}

		Dictionary<string, string> ReadSettings()
		{
			Dictionary<string, string> settings = new Dictionary<string, string>();
			foreach (string line in File.ReadAllLines(Path.Combine(DeviceFolder, "device.txt")))
			{
				int equals = line.IndexOf('=');
				if (!line.StartsWith("#") && equals > 0)
					settings[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
			}
			return settings;
		}
	}
}
