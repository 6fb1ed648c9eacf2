using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using OpenNETCF.Desktop.Communication;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DetectDeviceType.Tests
{
	public class DetectDeviceTypeTests : IDisposable
	{
		const string CompactFramework = "Windows/GAC_mscorlib_v1_0_5000_0_cneutral_1.dll";
		/// <summary>
		/// A name with a trailing slash becomes only a registry-key folder. The test appends a
		/// version such as 1.0.4292.0, which becomes an empty file, and CERegistryKey reports that
		/// file as a value name.
		/// </summary>
		const string CompactFrameworkKey = "Registry/HKEY_LOCAL_MACHINE/SOFTWARE/Microsoft/.NETCompactFramework/";
		const string SmartDeviceFramework = "Windows/GAC_OpenNETCF_v1_4_0_0_cneutral_1.dll";

		/// <summary>
		/// xUnit creates a new instance for each test, so each test gets its own random device
		/// folder.
		/// </summary>
		string device = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		MainForm form;

		public DetectDeviceTypeTests()
		{
			// RAPI reads this variable on every access, and the folder does not exist until
			// MakeDevice runs, so DevicePresent stays false until then.
			Environment.SetEnvironmentVariable("RAPI_DEVICE", this.device);
		}

		public void Dispose()
		{
			if (this.form != null)
				this.form.Dispose();
			if (Directory.Exists(this.device))
				Directory.Delete(this.device, true);
		}

		/// <summary>
		/// Given "4.20", the device gets MajorVersion=4 and MinorVersion=20. A version without a
		/// dot makes parts[1] throw. A later call rewrites device.txt but keeps files written
		/// earlier.
		/// </summary>
		void MakeDevice(string version, string architecture, int level, params string[] files)
		{
			string[] parts = version.Split('.');
			Directory.CreateDirectory(this.device);
			File.WriteAllText(Path.Combine(this.device, "device.txt"), "# test device\nMajorVersion=" + parts[0] + "\nMinorVersion=" + parts[1] +
				"\nProcessorArchitecture=" + architecture + "\nProcessorLevel=" + level + "\n");
			foreach (string file in files)
			{
				string path = Path.Combine(this.device, file);
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				// Entries ending in a slash stay empty folders, which are keys with no values.
				if (!file.EndsWith("/"))
					File.WriteAllText(path, "");
			}
		}

		// Starts the window as Main does, with no synchronization context but the one the form installs.
		void StartForm()
		{
			// Whatever context an earlier test left on this thread is cleared first.
			SynchronizationContext.SetSynchronizationContext(null);
			this.form = new MainForm();
			this.form.Show();
		}

		T Field<T>(string name)
		{
			// GetField returns null for an unknown name, so renaming a control in MainForm fails
			// here with a NullReferenceException.
			return (T)typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this.form);
		}

		string Log
		{
			get { return Field<RichTextBox>("log").Text; }
		}

		bool ButtonEnabled
		{
			get { return Field<Button>("detectDevicetypeButton").Enabled; }
		}

		/// <summary>
		/// Events and UI updates run only while messages are pumped, so this polls with DoEvents
		/// for up to 10 seconds. On timeout the assertion shows the log.
		/// </summary>
		void WaitFor(Func<bool> condition)
		{
			DateTime end = DateTime.Now.AddSeconds(10);
			while (!condition() && DateTime.Now < end)
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
			Assert.True(condition(), this.Log);
		}

		void ConnectAndDetect()
		{
			StartForm();
			Assert.Equal("Waiting for connection...\n", this.Log);
			Assert.False(this.ButtonEnabled);
			WaitFor(() => this.ButtonEnabled);
			Assert.EndsWith("Device Connected\n", this.Log);
			Field<Button>("detectDevicetypeButton").PerformClick();
		}

		void AssertFields(bool cf, string cfVersion, bool sdf, string winCE, string platform, string arch, string level, string type)
		{
			Assert.Equal(cf, Field<CheckBox>("cfIsInstalledCheckBox").Checked);
			Assert.Equal(cfVersion, Field<Label>("cfVersionValue").Text);
			Assert.Equal(sdf, Field<CheckBox>("sdfIsInstalledCheckBox").Checked);
			Assert.Equal(winCE, Field<Label>("winCEVersionValue").Text);
			Assert.Equal(platform, Field<Label>("platformTypeValue").Text);
			Assert.Equal(arch, Field<Label>("processorArchValue").Text);
			Assert.Equal(level, Field<Label>("processorLevelValue").Text);
			Assert.Equal(type, Field<Label>("processorTypeValue").Text);
		}

		[Fact]
		public void DetectsThePocketPC2003ItConnectsTo()
		{
			MakeDevice("4.20", "wpaARM", 4, CompactFramework, CompactFrameworkKey + "1.0.4292.0", SmartDeviceFramework);
			ConnectAndDetect();

			// The device version 4.20 is expected to show as "4.2 (wce4)".
			AssertFields(true, "1.0.4292.0", true, "4.2 (wce4)", "ARM", "wpaARM", "4", "ARMV4");
			Assert.EndsWith("   Platform Type: ARM\n  Processor Arch: wpaARM\n Processor Level: 4\n  Processor Type: ARMV4\nDone\n", this.Log);
			Assert.True(this.ButtonEnabled);
		}

		[Fact]
		public void ShowsNoProcessorForWindowsCE30()
		{
			// No SmartDeviceFramework file is written here, so that checkbox is expected to be
			// false.
			MakeDevice("3.0", "wpaSHx", 3, CompactFramework, CompactFrameworkKey + "1.0.3111.0");
			ConnectAndDetect();

			// On CE 3.0 the processor fields are expected to read N/A even though device.txt gives
			// an architecture and level.
			AssertFields(true, "1.0.3111.0", false, "3 (ppc3)", "SH3", "N/A", "N/A", "N/A");
			Assert.EndsWith("  Processor Type: N/A\nDone\n", this.Log);
		}

		[Fact]
		public void DetectsADeviceWithoutTheFrameworks()
		{
			MakeDevice("5.0", "wpaMIPS", 4);
			ConnectAndDetect();

			AssertFields(false, "", false, "5 (wce4)", "MIPS", "wpaMIPS", "4", "MIPSII");
			Assert.EndsWith("Done\n", this.Log);
			Assert.True(this.ButtonEnabled);
		}

		[Fact]
		public void WaitsAgainWhenTheDeviceGoesAndConnectsWhenItComesBack()
		{
			MakeDevice("4.20", "wpaARM", 4);
			StartForm();
			WaitFor(() => this.ButtonEnabled);

			// Once the folder is moved away, DevicePresent turns false, so the watch raises
			// RAPIDisconnected and disposes its timer.
			Directory.Move(this.device, this.device + ".away");
			WaitFor(() => !this.ButtonEnabled);
			Assert.EndsWith("Device Connected\nDevice Disconnected\nWaiting for connection...\n", this.Log);

			// The stopped watch cannot see the device come back, so reconnecting depends on the
			// form starting a new watch.
			Directory.Move(this.device + ".away", this.device);
			WaitFor(() => this.ButtonEnabled);
			Assert.EndsWith("Waiting for connection...\nDevice Connected\n", this.Log);
		}

		[Fact]
		public void FindsPlatformAndProcessorByTheirRules()
		{
			// Each case gives an architecture string, a level, the expected platform and the
			// expected processor. Enum.Parse reads "9" as a number that names no member.
			object[][] cases =
			{
				new object[] { "wpaMIPS", 3, DetectDeviceType.PlatformEnum.MIPS, DetectDeviceType.ProcessorEnum.MIPS16 },
				new object[] { "wpaMIPS", 4, DetectDeviceType.PlatformEnum.MIPS, DetectDeviceType.ProcessorEnum.MIPSII },
				new object[] { "wpaMIPS", 5, DetectDeviceType.PlatformEnum.MIPS, DetectDeviceType.ProcessorEnum.MIPSIV },
				new object[] { "wpaMIPS", 6, DetectDeviceType.PlatformEnum.MIPS, DetectDeviceType.ProcessorEnum.Unknown },
				new object[] { "wpaSHx", 3, DetectDeviceType.PlatformEnum.SH3, DetectDeviceType.ProcessorEnum.SH3 },
				new object[] { "wpaSHx", 4, DetectDeviceType.PlatformEnum.SH3, DetectDeviceType.ProcessorEnum.SH4 },
				new object[] { "wpaIntel", 5, DetectDeviceType.PlatformEnum.x86, DetectDeviceType.ProcessorEnum.X86 },
				new object[] { "9", 1, DetectDeviceType.PlatformEnum.Unknown, DetectDeviceType.ProcessorEnum.Unknown },
			};
			foreach (object[] c in cases)
			{
				MakeDevice("4.20", (string)c[0], (int)c[1]);
				DetectDeviceType ddt = new DetectDeviceType(new RAPI());
				Assert.Equal(c[2], ddt.Platform);
				Assert.Equal(c[3], ddt.Processor);
			}

			// A Compact Framework that left no version, or no registry key, is the first release.
			MakeDevice("4.20", "wpaARM", 4, CompactFramework);
			// Here the DLL exists but the key folder does not, so OpenSubKey returns null. The
			// next check has the key folder but no value files.
			Assert.Equal("1.0.2268.0", new DetectDeviceType(new RAPI()).CompactFrameworkVersion);
			MakeDevice("4.20", "wpaARM", 4, CompactFramework, CompactFrameworkKey);
			Assert.Equal("1.0.2268.0", new DetectDeviceType(new RAPI()).CompactFrameworkVersion);
		}
	}
}
