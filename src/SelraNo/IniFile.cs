/*
 * Wraps the kernel32 private-profile functions so values can be written to and read from one INI
 * file by section and key. The file path is set at construction and used by every call.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace SelraNo
{
    public class IniFile
    {
        public string path;
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);
        public IniFile(string INIPath)
        {
            path = INIPath;
        }
        public void IniWriteValue(string Section, string Key, string Value)
        {
            WritePrivateProfileString(Section, Key, Value, path);
        }
        public string IniReadValue(string Section, string Key)
        {
            var temp = new StringBuilder(255);
            // A missing key returns the empty default, so an absent key and an empty value look
            // the same. Values longer than 254 characters are cut short by the 255-character
            // buffer.
            int i = GetPrivateProfileString(Section, Key, "", temp, 255, path);
            return temp.ToString();
        }
    }
}
