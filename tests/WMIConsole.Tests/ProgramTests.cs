/*
 * Runs the built console program as a child process under mono, pointing DMI_PATH at a temporary
 * folder that each test fills with SMBIOS files. The tests then check the program's standard
 * output or the registry value it leaves. The static constructor sets one Mono registry folder for
 * both this process and the child. Write ends each value with a newline, which the searcher trims
 * before use.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace WMIConsole.Tests
{
    // Each test starts the built WMIConsole.exe under mono on an SMBIOS folder that it writes.
    public class ProgramTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own empty folder.
        /// </summary>
        private readonly string dmiPath = NewFolder();

        static ProgramTests()
        {
            // Before this process opens the registry, so that it and the program share this one.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", NewFolder());
        }

        private static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        }

        private void Write(string fileName, string value)
        {
            File.WriteAllText(Path.Combine(dmiPath, fileName), value + "\n");
        }

        private string Run(string dmiFolder)
        {
            // UseShellExecute must be false to redirect output and to set EnvironmentVariables.
            ProcessStartInfo start = new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WMIConsole.exe")) { UseShellExecute = false, RedirectStandardOutput = true };
            start.EnvironmentVariables["DMI_PATH"] = dmiFolder;
            using (Process process = Process.Start(start))
            {
                // Reading to the end before WaitForExit keeps a full output pipe from blocking the
                // child.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // Even the failure test expects exit code 0, so errors are reported on stdout.
                Assert.Equal(0, process.ExitCode);
                return output;
            }
        }

        [Fact]
        public void BoardReport()
        {
            Write("board_vendor", "Supermicro");
            Write("board_name", "X11SSL-F");
            Write("board_serial", "ZM123");
            Write("board_version", "1.01");
            Assert.Contains("Manufacturer: Supermicro\nName: \nBIOS Type 2 Name: X11SSL-F\nSerialNumber: ZM123\nStatus: \nVersion: 1.01\n", Run(dmiPath));
        }

        [Fact]
        public void BoardModelRecordIsTrimmed()
        {
            Write("board_name", "  X11SSL-F \t");
            Run(dmiPath);
            Assert.Equal("X11SSL-F", Registry.LocalMachine.OpenSubKey(@"Software\SUPERMICRO").GetValue("MBModel"));
        }

        [Fact]
        public void EnclosureReport()
        {
            Write("chassis_vendor", "Supermicro");
            Write("chassis_serial", "C123");
            Write("chassis_version", "0.1");
            Assert.Contains("-\nChassisTypes: \nManufacturer: Supermicro\nName: \nSerialNumber: C123\nVersion: 0.1\n", Run(dmiPath));
            // The second run reads the same folder, now with a chassis type that parses to the
            // ushort 17.
            Write("chassis_type", "17");
            Assert.Contains("-\nChassisTypes: 17\nManufacturer: Supermicro\n", Run(dmiPath));
        }

        [Fact]
        public void WmiFailure()
        {
            Assert.Equal("An error occurred while querying for WMI data: SMBIOS folder not found: /missing\n", Run("/missing"));
        }
    }
}
