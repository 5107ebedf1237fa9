using System.Diagnostics;
using System.Text;

namespace MyLib2018
{
    public static class MyConvert
    {
        /// <summary>
        /// AT frames as UTF-8, so device names with Chinese text round-trip.
        /// </summary>
        public static byte[] StringToByteArray(string str)
        {
            return Encoding.UTF8.GetBytes(str);
        }

        public static string ByteArrayToString(byte[] data)
        {
            return Encoding.UTF8.GetString(data);
        }

        public static void OpenLink(string url)
        {
            Process.Start(url);
        }
    }
}
