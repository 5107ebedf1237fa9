/*
 * Lists the unit symbols available for node readings, starting with an empty entry.
 */
namespace DeviceInfoLib
{
    public static class CDataUnit
    {
        /// <summary>节点数值的单位符号</summary>
        public static readonly string[] DataUnitStr = { "", "℃", "%RH", "V", "mV", "A", "mA", "W", "kW", "kWh", "Pa", "kPa", "MPa", "m/s", "m³/h", "L", "mm", "ppm", "lx", "dB", "Hz" };
    }
}
