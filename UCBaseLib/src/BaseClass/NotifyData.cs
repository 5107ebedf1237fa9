/*
 * Plain title and content pair with no change notification.
 */
namespace UCBaseLib.BaseClass
{
    public class NotifyData
    {
        public string Title { get; set; }
        public string Content { get; set; }
    }
}
