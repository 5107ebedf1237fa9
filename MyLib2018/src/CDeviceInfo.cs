/*
 * Plain mutable record of one device's MAC, IP, version, name, link state and encryption flag.
 */
namespace MyLib2018
{
    public class CDeviceInfo
    {
        public string MAC;
        public string IP;
        public string Ver;
        public string DeviceName;
        public string linkStat;
        public bool EncryptyEN;

        public string LinkStat
        {
            get { return linkStat; }
            set { linkStat = value; }
        }
    }
}
