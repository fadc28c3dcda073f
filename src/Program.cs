/*
 * Queries WMI for motherboard and system-enclosure instances and prints their properties to the
 * console. For each baseboard it also writes the trimmed Product value into the registry under a
 * subkey of HKLM\Software. Main only calls WMI. Both queries share one try block, so a
 * ManagementException in the baseboard query skips the enclosure query and is printed instead of
 * thrown.
 */
using System;
using System.Management;

namespace WMIConsole
{
    class Program
    {
        static void Main(string[] args)
        {
            WMI();
        }

        private static void WMI()
        {
            try
            {
                ManagementObjectSearcher baseboardSearcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_BaseBoard"); // Retrieve the WMI data for motherboard

                foreach (ManagementObject queryObj in baseboardSearcher.Get())
                {

                    Console.WriteLine("-----------------------------------");
                    Console.WriteLine("Win32_BaseBoard instance");
                    Console.WriteLine("-----------------------------------");
                    Console.WriteLine("Manufacturer: {0}", queryObj["Manufacturer"]);
                    Console.WriteLine("Name: {0}", queryObj["Name"]);
                    Console.WriteLine("BIOS Type 2 Name: {0}", queryObj["Product"]);
                    Console.WriteLine("SerialNumber: {0}", queryObj["SerialNumber"]);
                    Console.WriteLine("Status: {0}", queryObj["Status"]);
                    Console.WriteLine("Version: {0}", queryObj["Version"]);

                    // The key is reopened writable for every baseboard instance, so with several
                    // instances the last Product written wins.
                    Microsoft.Win32.RegistryKey software = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software", true);
                    Microsoft.Win32.RegistryKey ThisApp = software.CreateSubKey("SUPERMICRO");
                    // Convert.ToString turns a null Product into an empty string, so Trim never
                    // sees null here.
                    ThisApp.SetValue("MBModel", Convert.ToString(queryObj["Product"]).Trim());
                    ThisApp.Close();
                    software.Close();
                }



                // Retrieve the WMI data for system enclosure
                ManagementObjectSearcher systemenclosureSearcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_SystemEnclosure");

                foreach (ManagementObject queryObj in systemenclosureSearcher.Get())
                {
                    Console.WriteLine("-----------------------------------");
                    Console.WriteLine("Win32_SystemEnclosure instance");
                    Console.WriteLine("-----------------------------------");


                    // A missing ChassisTypes prints the label with an empty value instead of
                    // entering the array branch.
                    if (queryObj["ChassisTypes"] == null)
                        Console.WriteLine("ChassisTypes: {0}", queryObj["ChassisTypes"]);
                    else
                    {
                        // The cast assumes WMI returns this property as a ushort array; an array
                        // such as {3, 10} prints two ChassisTypes lines.
                        ushort[] arrChassisTypes = (ushort[])(queryObj["ChassisTypes"]);
                        // write all ushorts
                        foreach (ushort chassisType in arrChassisTypes)
                        {
                            Console.WriteLine("ChassisTypes: {0}", chassisType);
                        }
                    }

                    Console.WriteLine("Manufacturer: {0}", queryObj["Manufacturer"]);
                    Console.WriteLine("Name: {0}", queryObj["Name"]);
                    Console.WriteLine("SerialNumber: {0}", queryObj["SerialNumber"]);
                    Console.WriteLine("Version: {0}", queryObj["Version"]);
                }
            }
            catch (ManagementException e)
            {
                // Only WMI failures are caught here; registry exceptions from the baseboard loop
                // propagate out of WMI.
                Console.WriteLine("An error occurred while querying for WMI data: " + e.Message);
            }
        }
    }
}
