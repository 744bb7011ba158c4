/*
 * Reads and writes INI settings by calling the Windows profile-string functions against the stored
 * file path. Single keys come back as strings, either with an empty result or with a caller
 * default when missing. Whole sections are copied out of a fixed unmanaged buffer and split into
 * entries or into separate tokens. Dispose only flips a flag and releases nothing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace ElleRix.Helper
{
    public class IniReader : IDisposable
    {
        /// <summary>
        /// Size of the buffer used for single values; longer values are cut to fit.
        /// </summary>
        public static int capacity = 255;
        private bool bDisposed;

        private string filePath = string.Empty;
        public string FilePath
        {
            get
            {
                // Callers get an empty string instead of null when the path was set to null.
                if (filePath == null)
                {
                    return string.Empty;
                }
                else
                {
                    return filePath;
                }
            }
            set
            {
                if (filePath != value)
                {
                    filePath = value;
                }
            }

        }
        #region WinAPI
        /// <summary>
        /// The default ANSI marshalling is used, which is why section bytes are read back one byte
        /// per character.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "WritePrivateProfileString")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal,int size, string filePath);

        [DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileSection")]
        private static extern int GetPrivateProfileSection(string section, IntPtr lpReturnedString, int nSize, string lpFileName);
        #endregion

        public IniReader(string path)
        {
            this.filePath = path;
        }

        ~IniReader()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Repeated calls return early, and the finalizer path and the explicit path do the same
        /// thing.
        /// </summary>
        protected virtual void Dispose(bool IsDisposing)
        {
            if (bDisposed)
            {
                return;
            }
            else
            {
                this.bDisposed = true;
            }
        }

        public void setKeyValue(string IN_Section, string IN_Key, string IN_Value)
        {
            WritePrivateProfileString(IN_Section, IN_Key, IN_Value, this.filePath);
        }

        public string getKeyValue(string IN_Section, string IN_Key)
        {
            StringBuilder retVal = new StringBuilder(IniReader.capacity);

            // Passing null as the default makes a missing key come back as an empty string.
            GetPrivateProfileString(IN_Section, IN_Key, null, retVal, IniReader.capacity, filePath);

            return retVal.ToString();
        }

        public string getKeyValue(string Section, string Key, string DefaultValue)
        {
            StringBuilder sb = null;

            try
            {
                sb = new StringBuilder(IniReader.capacity);

                GetPrivateProfileString(Section, Key, null, sb, IniReader.capacity, this.filePath);

                // A missing key or an empty value both yield DefaultValue, so a key written as
                // "Debug=" still reads as the caller's default.
                return sb.Length > 0 ? sb.ToString() : DefaultValue;
            }
            catch
            {
                // Any failure during the read returns an empty string, not DefaultValue.
                return string.Empty;
            }
        }

        /// <summary>
        /// Read section string under the ini file
        /// </summary>
        /// <param name="section">section name/buision name</param>
        /// <returns></returns>
        public string[] ReadSection(string section)
        {
            StringBuilder sb = new StringBuilder();
            // The section is read into 2048 bytes; a longer section comes back truncated by the
            // API.
            IntPtr ip = Marshal.AllocCoTaskMem(2048);
            int num, i;
            try
            {
                // The returned count excludes the final terminator; stopping at num-1 also drops
                // the last entry's own null, so no empty trailing item appears after splitting.
                for (num = GetPrivateProfileSection(section, ip, 2048, this.filePath), i = 0; i < (num - 1); i++)
                {
                    sb.Append((char)Marshal.ReadByte(ip + i));
                }
            }
            finally
            {
                Marshal.FreeCoTaskMem(ip);
            }

            string ss= sb.ToString();

            char[] chsp = "\0".ToCharArray();

            // Each "key=value" line becomes one element; an empty or missing section yields one
            // empty string.
            return ss.Split(chsp);
        }

        /// <summary>
        /// Search Section under ini file and get ignore message.
        /// </summary>
        /// <param name="section">section name/buision name</param>
        /// <returns></returns>
        public List<string> ReadIgnoreCells(string section)
        {
            List<string> values = new List<string>();
            StringBuilder sb = new StringBuilder();
            IntPtr ip = Marshal.AllocCoTaskMem(2048);
            int num, i;
            try
            {
                for (num = GetPrivateProfileSection(section, ip, 2048, this.filePath), i = 0; i < (num - 1); i++)
                {
                    sb.Append((char)Marshal.ReadByte(ip + i));
                }
            }
            finally
            {
                Marshal.FreeCoTaskMem(ip);
            }

            string ss = sb.ToString();
            // Splitting on separators and brackets turns "Cell=B2,(C3)" into Cell, B2, "", C3, "".
            char[] chsp = "\0=,()".ToCharArray();
            string[] ssarray = ss.Split(chsp);

            for (i = 0; i < ssarray.Length; i++)
            {
                // Dropping the empty pieces leaves Cell, B2, C3 for that example.
                if (ssarray[i] != string.Empty)
                {
                    values.Add(ssarray[i]);
                }
            }

            return values;
        }
    }
}
