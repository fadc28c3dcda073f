// Stand-in for Windows' WMI, which Linux does not have: it answers the two SMBIOS classes that
// Program.cs queries from the files that the Linux kernel exposes in /sys/class/dmi/id, or in
// the folder that the environment variable DMI_PATH names.
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    public class ManagementException : Exception
    {
        public ManagementException(string message) : base(message) { }
    }

    public class ManagementObject
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        // A property with no SMBIOS file (Name, Status) is null.
        public object this[string propertyName]
        {
            get { object value; properties.TryGetValue(propertyName, out value); return value; }
            internal set { properties[propertyName] = value; }
        }
    }

    public class ManagementObjectSearcher
    {
        private readonly string queryString;

        public ManagementObjectSearcher(string scope, string queryString)
        {
            this.queryString = queryString;
        }

        public ManagementObject[] Get()
        {
            string folder = Environment.GetEnvironmentVariable("DMI_PATH") ?? "/sys/class/dmi/id";
            if (!Directory.Exists(folder))
                throw new ManagementException("SMBIOS folder not found: " + folder);

            string className = queryString.Substring(queryString.IndexOf("FROM ") + 5);
            string prefix;
            if (className == "Win32_BaseBoard")
                prefix = "board";
            else if (className == "Win32_SystemEnclosure")
                prefix = "chassis";
            else
                throw new ManagementException("Invalid class");

            ManagementObject instance = new ManagementObject();
            instance["Manufacturer"] = Read(folder, prefix + "_vendor");
            instance["SerialNumber"] = Read(folder, prefix + "_serial");
            instance["Version"] = Read(folder, prefix + "_version");
            if (prefix == "board")
                instance["Product"] = Read(folder, "board_name");
            else
            {
                string chassisType = Read(folder, "chassis_type");
                instance["ChassisTypes"] = chassisType == null ? null : new ushort[] { ushort.Parse(chassisType) };
            }
            return new ManagementObject[] { instance };
        }

        // The file's text less its line end; a missing file gives null.
        private static string Read(string folder, string fileName)
        {
            string path = Path.Combine(folder, fileName);
            return File.Exists(path) ? File.ReadAllText(path).TrimEnd('\r', '\n') : null;
        }
    }
}
