/*
 * Opens one configured HID device and prints its firmware and parameter details. The base
 * constructor has already listed the system's HID devices. The constructor then picks the device
 * and the input report, in that order, because the report lookup needs the chosen device index.
 * OutputInformation sends the information request and formats the reply bytes.
 */
using System;
using System.Text;
using ElleRix.HID;
using ElleRix.Helper;

namespace ElleRix
{
    public class DeviceController : HIDDevice
    {
        /// <summary>
        /// Either failure throws, so a constructed controller always has both a device index and a
        /// report index set.
        /// </summary>
        public DeviceController(string vid, string pid, string usagePage, string usage, string debugMode)
        {
            if (SelectDevice(vid, pid, usagePage, usage))
            {
                if (!SelectReportID(debugMode))
                {
                    throw new Exception("Feature report ID are not valid");
                }
            }
            else
            {
                throw new Exception("Pelvaza device can't be found");
            }
        }

        public string OutputInformation()
        {
            StringBuilder sb = new StringBuilder();

            //Get device informnation.
            byte[] result = GetDeviceInformation();
            // The reply must hold at least 17 bytes or indexing throws. The version is byte 5,
            // then bytes 3–4 as a 16-bit number in machine byte order, then byte 7: bytes 5=1,
            // 3=2, 4=0, 7=9 give "1.2.9" on little-endian machines.
            string strFirmwareVersion = String.Concat(result[5], ".", BitConverter.ToInt16(result, 3), ".", result[7]);
            string strRevision = result[2].ToString();
            string strType = result[6].ToString();

            //Firmware version & CRC checksum.
            string strFirmware = string.Format("Ver: {0} Rev: {1} Type: {2}", strFirmwareVersion, strRevision, strType);
            string strFirmwareCRC = "0x" + CrcParser.ConvertFirmwareCRC(result).ToString("X8");
            sb.AppendFormat("Firmware {0} CRC: {1}\n", strFirmware, strFirmwareCRC);

            //Parameter version & CRC checksum.
            string strParameterVersion = result[12].ToString();
            string strParameterCRC = "0x" + CrcParser.ConvertParameterCRC(result).ToString("X8");
            sb.AppendFormat("Parameter Ver: {0} CRC: {1}\n", strParameterVersion, strParameterCRC);

            return sb.ToString();
        }
    }
}
