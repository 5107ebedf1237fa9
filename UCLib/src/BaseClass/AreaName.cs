/*
 * Holds one area name as a string in a property that can be read and set freely.
 */
namespace UCLib.BaseClass
{
    /// <summary>
    /// 区域信息
    /// </summary>
    public class AreaName
    {
        private string _name;
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
    }
}
