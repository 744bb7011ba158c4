/*
 * Checks IniReader on a temporary file with a [Device] and an [Ignore] section: it changes one
 * key, adds another, then reads keys, lists a section and splits the ignore cells.
 */
using System.IO;
using ElleRix.Helper;
using Xunit;

namespace ElleRix.Tests
{
    public class IniReaderTests
    {
        [Fact]
        public void ReadsAndWritesKeysAndSections()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            string file = Path.Combine(folder, "Test.ini");
            File.WriteAllText(file, "[Device]\nVid=0000\n\n[Ignore]\nCells=(1,2),(3,4)\n");

            using (IniReader ini = new IniReader(file))
            {
                ini.setKeyValue("Device", "Vid", "093A");
                ini.setKeyValue("Device", "Pid", "0003");

                Assert.Equal("093A", ini.getKeyValue("Device", "Vid"));
                Assert.Equal("0003", ini.getKeyValue("Device", "Pid", "x"));
                Assert.Equal("false", ini.getKeyValue("Device", "Debug", "false"));
                // Without a default, a missing key reads as an empty string, while the line above
                // gets its default back.
                Assert.Equal(string.Empty, ini.getKeyValue("Device", "Debug"));
                // Pid, added by setKeyValue, comes after Vid in the section listing.
                Assert.Equal(new[] { "Vid=093A", "Pid=0003" }, ini.ReadSection("Device"));
                Assert.Equal(new[] { "Cells", "1", "2", "3", "4" }, ini.ReadIgnoreCells("Ignore"));
            }

            Directory.Delete(folder, true);
        }
    }
}
