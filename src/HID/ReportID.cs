/*
 * Holds the report ID text that the input-report search expects after "0x" in a capability entry.
 */
namespace ElleRix.HID
{
    public class ReportID
    {
        public ReportID() { }

        public static string GetInformation = "c";
    }
}
