// Stand-in for the device maker's HID access library, with only the members that the program calls.
// The attached devices are read, at each refresh, from the text file that PTHID_DEVICES names
// (unset: none is attached); Device.cs holds the stand-in device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PTHIDAccessor.Common;

namespace PTHIDAccessor
{
    public class HIDAccessor
    {
        private List<Device> devices = new List<Device>();

        public bool RefreshHIDDevices()
        {
            string path = Environment.GetEnvironmentVariable("PTHID_DEVICES");
            string[] lines = string.IsNullOrEmpty(path) ? new string[0] : File.ReadAllLines(path);

            devices = lines.Where(line => line.Trim().Length > 0).Select(line => new Device(line)).ToList();
            return true;
        }

        public string GetHIDDevices()
        {
            return string.Join("\n", devices.Select((d, i) => string.Format("Device #{0}: VID: 0x{1:X4}  PID: 0x{2:X4}  UsagePage: 0x{3:X4}  Usage: 0x{4:X}", i, d.Vid, d.Pid, d.UsagePage, d.Usage)));
        }

        public string GetHIDItems(int device, HidItemType type)
        {
            return string.Join("\n", devices[device].InputReports.Select((id, i) => GetHIDItemCaps(device, type, i)));
        }

        public string GetHIDItemCaps(int device, HidItemType type, int item)
        {
            return string.Format("Input item #{0}: Report ID: 0x{1:x}", item, devices[device].InputReports[item]);
        }

        public bool SetFeatureData(int device, int report, bool overlapped, byte[] buffer, bool withReportID)
        {
            Device target = Find(device, report);

            if (target == null)
            {
                return false;
            }

            target.SetFeature(buffer[0]);
            return true;
        }

        public byte[] GetFeatureData(int device, int report, bool overlapped, bool withReportID)
        {
            Device target = Find(device, report);

            return target == null ? new byte[0] : target.GetFeature();
        }

        private Device Find(int device, int report)
        {
            if (device < 0 || device >= devices.Count || report < 0 || report >= devices[device].InputReports.Length)
            {
                return null;
            }

            return devices[device];
        }
    }
}
