/*
 * Holds a module's configuration values as strings. CNetMomitor keeps one instance for values read
 * back and one for values to write, and fills name from a "+NAME:" reply.
 */
namespace MyLib2018
{
    public class CKPParam
    {
        public string ip;
        public string dhcpEnable;
        public string gateWay;
        public string mask;
        public string mac;
        public string model;
        public string port;
        public string dynPort;
        public string dip;
        public string dport;
        public string GangCon;
        public string kpKeep;
        public string LinkStat;
        public string dnsen;
        public string doMainName;
        public string dnsip;
        public string dnsGetIp;
        public string heart;
        public string thearTDT;
        public string tcpReg;
        public string usrReg;
        public string name;
        public string time;
        public string timesw;
        /// <summary>
        /// Starts the assigned fields as empty strings so they can be concatenated or compared
        /// without null checks. Fields not assigned here keep the default null.
        /// </summary>
        public CKPParam()
        {
            ip = "";
            dhcpEnable = "";
            gateWay = "";
            mask = "";
            mac = "";
            model = "";
            port = "";
            dynPort = "";
            dip = "";
            dnsen = "";
            doMainName = "";
            dnsip = "";
            dnsGetIp = "";
            heart = "";
            thearTDT = "";
            tcpReg = "";
            usrReg = "";
            name = "";
            time = "";
            timesw = "";
        }
    }
}
