// Stand-in for a HID device, made from one line of the device list:
// VID PID UsagePage Usage (hex), input report IDs (hex, comma-separated), then the bytes (hex)
// of its feature report in answer to command 0xDA, report ID first.
using System;
using System.Linq;

namespace PTHIDAccessor
{
    internal class Device
    {
        public readonly int Vid, Pid, UsagePage, Usage;
        public readonly int[] InputReports;
        private readonly byte[] informationReply;
        private int lastCommand = -1;

        public Device(string line)
        {
            string[] fields = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);

            Vid = Convert.ToInt32(fields[0], 16);
            Pid = Convert.ToInt32(fields[1], 16);
            UsagePage = Convert.ToInt32(fields[2], 16);
            Usage = Convert.ToInt32(fields[3], 16);
            InputReports = fields[4].Split(',').Select(id => Convert.ToInt32(id, 16)).ToArray();
            informationReply = fields.Skip(5).Select(b => Convert.ToByte(b, 16)).ToArray();
        }

        public void SetFeature(byte command)
        {
            lastCommand = command;
        }

        public byte[] GetFeature()
        {
            return lastCommand == 0xDA ? (byte[])informationReply.Clone() : new byte[0];
        }
    }
}
