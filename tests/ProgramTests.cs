using System;
using System.IO;
using Xunit;

// The program's tests change the current folder, the environment and the console.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ElleRix.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// Feature reply in the device-list layout: report ID 0C and command DA, then data. The
        /// expected output reads it little-endian: 34 12 as 4660, 78 56 34 12 as 0x12345678 and EF
        /// CD AB 90 as 0x90ABCDEF.
        /// </summary>
        private const string Reply = "0C DA 02 34 12 05 03 07 78 56 34 12 09 EF CD AB 90";
        /// <summary>
        /// Vid, Pid, UsagePage and Usage match the device line "1234 0003 FF00 1" that the tests
        /// list.
        /// </summary>
        private const string Settings = "[Device]\nVid=1234\nPid=0003\nUsagePage=FF00\nUsage=1\nDebug=true\n";

        /// <summary>
        /// Runs the program's entry point in a new folder with the given device list and Setting.ini (none when
        /// null) and returns what it printed.
        /// </summary>
        private static string Run(string devices, string settings = Settings)
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            string list = Path.Combine(folder, "devices.txt");
            string before = Environment.CurrentDirectory;
            TextWriter output = Console.Out;
            StringWriter printed = new StringWriter();

            File.WriteAllText(list, devices);
            if (settings != null)
            {
                File.WriteAllText(Path.Combine(folder, "Setting.ini"), settings);
            }
            Environment.SetEnvironmentVariable("PTHID_DEVICES", list);
            // The tests count on the program finding Setting.ini, or not, in the current folder.
            Environment.CurrentDirectory = folder;
            Console.SetOut(printed);
            // An empty input makes any console read end at once instead of waiting.
            Console.SetIn(new StringReader(string.Empty));
            try
            {
                // Main gets an empty argument array; an exception it throws reaches the test
                // wrapped in a TargetInvocationException.
                typeof(DeviceController).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
            }
            finally
            {
                Console.SetOut(output);
                Environment.CurrentDirectory = before;
                Environment.SetEnvironmentVariable("PTHID_DEVICES", null);
                Directory.Delete(folder, true);
            }

            return printed.ToString();
        }

        [Fact]
        public void PrintsTheDeviceInformation()
        {
            // A device with other IDs and no reply bytes comes ahead of the matching one, which
            // lists report IDs 1 and C.
            string printed = Run("046D C31C 0001 6 1\n1234 0003 FF00 1 1,C " + Reply + "\n");

            Assert.Contains("Firmware Ver: 5.4660.7 Rev: 2 Type: 3 CRC: 0x12345678\n", printed);
            Assert.Contains("Parameter Ver: 9 CRC: 0x90ABCDEF\n", printed);
        }

        [Fact]
        public void ReportsAMissingDeviceOrReport()
        {
            // The device differs from Settings only in UsagePage FF01; the next one keeps FF00 but
            // lists reports 1 and 2, without C.
            Assert.Contains("Pelvaza device can't be found", Run("1234 0003 FF01 1 C " + Reply + "\n"));
            Assert.Contains("Feature report ID are not valid", Run("1234 0003 FF00 1 1,2 " + Reply + "\n"));
        }

        [Fact]
        public void ReportsAMissingOrIncompleteSettingFile()
        {
            string devices = "1234 0003 FF00 1 C " + Reply + "\n";
            // With null, no Setting.ini is written.
            string printed = Run(devices, null);

            Assert.Contains("Can't find \"Setting.ini\" setting file.", printed);
            // Output stops before any device information is printed.
            Assert.DoesNotContain("Firmware", printed);
            Assert.Contains("Usage can't be null", Run(devices, Settings.Replace("Usage=1", "Usage=")));
        }
    }
}
