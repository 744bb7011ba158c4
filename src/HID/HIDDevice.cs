using System;
using System.IO;
using System.Linq;
using PTHIDAccessor;
using PTHIDAccessor.Common;
using System.Text.RegularExpressions;

namespace ElleRix.HID
{
    /// <summary>
    /// Wraps one HID device found through HIDAccessor. SelectDevice must succeed before
    /// SelectReportID, and both before GetDeviceInformation, because the latter two use deviceIndex
    /// and reportIndex.
    /// </summary>
    public class HIDDevice
    {
        /// <summary>
        /// Get all of HID Devices string
        /// </summary>
        private string[] hidDevices = new string[0];
        /// <summary>
        /// Empty until RefreshDevices succeeds once, so SelectDevice then finds nothing.
        /// </summary>
        public string[] HIDDevices
        {
            get 
            {
                return hidDevices;
            }
        }

        /// <summary>
        /// Pelvaza HID Accessor Object
        /// </summary>
        private HIDAccessor hidAccessor = new HIDAccessor();

        /// <summary>
        /// Choosen Device Number
        /// </summary>
        protected int deviceIndex = -1;

        /// <summary>
        /// Choosen Report Number
        /// </summary>
        protected int reportIndex = -1;

        /// <summary>
        /// Constructor
        /// </summary>
        public HIDDevice()
        {
            // Enumerates devices at construction so that a derived constructor can call
            // SelectDevice right away.
            RefreshDevices();
        }

        /// <summary>
        /// Refresh HIDDevice information
        /// </summary>
        public void RefreshDevices()
        {
            //Get the newest information about HID device on this machine.
            if (hidAccessor.RefreshHIDDevices())
            {
                //Parse the concatenate string into single items.
                this.hidDevices = hidAccessor.GetHIDDevices().Split(new Char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        /// <summary>
        /// Select the specific device
        /// </summary>
        /// <param name="vid"></param>
        /// <param name="pid"></param>
        /// <param name="usagePage"></param>
        /// <param name="usage"></param>
        /// <returns></returns>
        public bool SelectDevice(string vid, string pid, string usagePage, string usage)
        {
            bool isAvailableSelect = false;

            // Only the first matching line is taken, so with several matches the lowest listed
            // device wins.
            foreach (string item in hidDevices)
            {
                //Match information of device by regex
                Match match = Regex.Match(item, "Device #(\\d+): VID: 0x(\\w+)  PID: 0x(\\w+)  UsagePage: 0x(\\w+)  Usage: 0x(\\w+)$");

                // The pattern has five capture groups plus the whole match, which gives six. A
                // failed match still reports six groups, so the Success checks below are what
                // actually filter.
                if (match.Groups.Count == 6)
                {
                    //Check regex groups if they are success captured.
                    if (match.Groups[1].Success && match.Groups[2].Success && match.Groups[4].Success && match.Groups[5].Success)
                    {
                        //Match vid, usagePage and usage
                        if (match.Groups[2].Value == vid && match.Groups[4].Value == usagePage && match.Groups[5].Value == usage)
                        {
                            // Convert.ToInt16 throws on a device number above 32767. The regex
                            // allows only digits, so a format error cannot happen.
                            deviceIndex = Convert.ToInt16(match.Groups[1].Value);
                            isAvailableSelect = true;
                            break;
                        }
                    }
                }
            }

            // Returns false when nothing matches, and deviceIndex keeps its previous value.
            return isAvailableSelect;
        }

        /// <summary>
        /// Select the specific report id
        /// </summary>
        /// <param name="debugMode"></param>
        /// <returns></returns>
        public bool SelectReportID(string debugMode)
        {
            bool isAvailableSelect = false;

            // Returns false without searching when no device has been selected.
            if (deviceIndex >= 0)
            {
                //Get input report information.
                string value = this.hidAccessor.GetHIDItems(deviceIndex, HidItemType.HidInput);
                string[] hidInItems = value.Split(new Char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);

                // Reset before the search so that a stale index from an earlier call cannot count
                // as found.
                reportIndex = -1;

                // The item index i doubles as the report index handed to the feature calls later.
                for (int i = 0; i < hidInItems.Length; i++)
                {
                    //Read input report capability information
                    string strInfo = hidAccessor.GetHIDItemCaps(deviceIndex, HidItemType.HidInput, i);

                    //Debug : Show the input report information
                    if (i == 0 && debugMode == "true")
                    {
                        // Debug mode logs only the caps of the first input item. The file is
                        // opened in append mode, so repeated runs keep adding to it.
                        StreamWriter sws = new StreamWriter("debug.txt", true);
                        sws.WriteLine(strInfo);
                        sws.Close();
                    }

                    //Check ReportID is in HidInput capability list
                    if (strInfo.Contains(string.Format("Report ID: 0x{0}", ReportID.GetInformation)))
                    {
                        // This is a substring test. A line whose ID merely starts with the same
                        // hex digit would also match.
                        reportIndex = i;
                    }

                    //Found Report ID index
                    if (reportIndex >= 0)
                    {
                        isAvailableSelect = true;
                        break;
                    }
                }
            }

            return isAvailableSelect;
        }

        /// <summary>
        /// Get Pelvaza Device Information
        /// </summary>
        /// <returns></returns>
        public byte[] GetDeviceInformation()
        {
            bool isSuccessful = false;
            // The buffer is sixteen bytes, and the only byte set is the command byte. The rest
            // stay zero.
            byte[] buffer = new byte[16];

            //SetFeature Array (first byte = 0xDA)
            buffer[0] = 0xda;
            
            //Set Feature
            isSuccessful = hidAccessor.SetFeatureData(deviceIndex, reportIndex, false, buffer, true);
            // The fixed 150 ms pause gives the device time to prepare its reply before the read.
            System.Threading.Thread.Sleep(150);

            // A failed set is only logged. The get still runs and may return stale data.
            if (!isSuccessful)
            {
                //Debug
                StreamWriter sws = new StreamWriter("debug.txt", true);
                sws.WriteLine("Set feature failed !");
                sws.Close();
            }

            //Get Feature
            return hidAccessor.GetFeatureData(deviceIndex, reportIndex, false, true);
        }
    }
}
