// Stand-in for the OpenNETCF.Desktop.Communication library and for the Windows CE device it reaches
// over ActiveSync: the device's registry is the folder <device>/Registry, a key a folder, a value a file.
using System.IO;

namespace OpenNETCF.Desktop.Communication
{
	public class CERegistry
	{
		public static CERegistryKey LocalMachine
		{
			get { return new CERegistryKey(Path.Combine(RAPI.DeviceFolder, "Registry", "HKEY_LOCAL_MACHINE")); }
		}
	}

	public class CERegistryKey
	{
		string folder;

		internal CERegistryKey(string folder)
		{
			this.folder = folder;
		}

		public CERegistryKey OpenSubKey(string name)
		{
			string subKey = Path.Combine(this.folder, name.Replace('\\', '/'));
			return Directory.Exists(subKey) ? new CERegistryKey(subKey) : null;
		}

		public string[] GetValueNames()
		{
			string[] files = Directory.GetFiles(this.folder);
			for (int i = 0; i < files.Length; i++)
				files[i] = Path.GetFileName(files[i]);
			return files;
		}
	}
}
