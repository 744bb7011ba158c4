/*
 * Console entry point that loads the device settings from Setting.ini, opens the matching device
 * and prints its information. Config errors propagate to Main, while device errors are caught
 * inside InitialDevice and only clear deviceAvailable. Both paths show the message in red and
 * append the full exception to debug.txt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using ElleRix.HID;
using ElleRix.Helper;
using System.IO;

namespace ElleRix
{
    class Program
    {
        public DeviceController device;
        public bool deviceAvailable = false;
        /// <summary>
        /// Null until InitialConfigFile fills it; indexed by the enum values.
        /// </summary>
        protected string[] normalProperties = new string[(int)enumINIProperties.PropertyCount];

        static void Main(string[] args)
        {
            //Title.
            string version = "0.0.1";
            Console.Title = string.Format("Pelvaza Get Information Console Tool V{0} (General)", version);

            Program p = new Program();

            try
            {                
                // Must run before InitialDevice, which reads the filled settings; if it throws,
                // the device step is skipped.
                p.InitialConfigFile("Setting.ini");
                p.InitialDevice();

                // False when InitialDevice caught an error, so nothing is printed.
                if (p.deviceAvailable)
                {
                    Console.WriteLine(p.device.OutputInformation());
                }                
            }
            catch (Exception ex)
            {
                //Normal exceptions
                Console.ForegroundColor = ConsoleColor.Red;
                Console.WriteLine(ex.Message);

                //Debug
                StreamWriter sws = new StreamWriter("debug.txt", true);
                sws.WriteLine(ex.ToString());
                sws.Close();
            }

            // Keeps the console window open until Enter is pressed.
            Console.ReadLine();
        }

        #region Init 
        protected void InitialDevice()
        {
            try
            {
                // Settings are passed in enum order: vid, pid, usage page, usage, and the debug
                // flag, where only "true" enables debug output.
                device = new DeviceController(normalProperties[(int)enumINIProperties.Vid], normalProperties[(int)enumINIProperties.Pid], normalProperties[(int)enumINIProperties.UsagePage], normalProperties[(int)enumINIProperties.Usage], normalProperties[(int)enumINIProperties.Debug]);

                deviceAvailable = true;
            }
            catch(Exception ex)
            {
                deviceAvailable = false;

                //Normal exceptions.
                Console.ForegroundColor = ConsoleColor.Red;
                Console.WriteLine(ex.Message);

                //Debug
                StreamWriter sws = new StreamWriter("debug.txt", true);
                sws.WriteLine(ex.ToString());
                sws.Close();
            }
        }

        protected void InitialConfigFile(string iniSettingFileName)
        {
            if (File.Exists(iniSettingFileName))
            {
                // The full path is needed because the profile API searches the Windows directory
                // for bare file names.
                using (IniReader iniReader = new IniReader(Path.Combine(Environment.CurrentDirectory, iniSettingFileName)))
                {
                    normalProperties[(int)enumINIProperties.Vid] = iniReader.getKeyValue("Device", "Vid", string.Empty);
                    normalProperties[(int)enumINIProperties.Pid] = iniReader.getKeyValue("Device", "Pid", string.Empty);
                    normalProperties[(int)enumINIProperties.UsagePage] = iniReader.getKeyValue("Device", "UsagePage", string.Empty);
                    normalProperties[(int)enumINIProperties.Usage] = iniReader.getKeyValue("Device", "Usage", string.Empty);
                    // Debug falls back to "false", so the empty check below normally catches only
                    // the four device keys.
                    normalProperties[(int)enumINIProperties.Debug] = iniReader.getKeyValue("Device", "Debug", "false");
                }

                //Check required parameters.
                IEnumerable<int> emptyPropertyIndexes =

                normalProperties.Select((property, index) => new { property, index })

                    .Where(x => string.IsNullOrEmpty(x.property))

                    .Select(x => x.index);

                // Only the first empty slot is reported: a missing Pid gives index 1 and the
                // message "Pid can't be null".
                if (emptyPropertyIndexes.Count() > 0)
                {
                    throw new Exception(string.Format("{0} can't be null", ((enumINIProperties)(emptyPropertyIndexes.First()))));
                }                          
            }
            else 
            {
                //If cannot find setting file
                throw new Exception(string.Format("Can't find \"{0}\" setting file.", iniSettingFileName));
            }
        }
        #endregion
    }
}
