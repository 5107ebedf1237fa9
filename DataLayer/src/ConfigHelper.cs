/*
 * Reads and writes key/value settings in an XML file shaped like an app.config appSettings
 * section. The file is reloaded from disk on every call and is never cached. Both public methods
 * take the same lock, so within this process a read never sees a half-finished save and two
 * updates never interleave their load, edit and save steps.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace ConfigHelp
{
    /// <summary>
    /// 读写程序设置：AppSettings.config（与本库一同发布，复制到程序目录），格式同 app.config 的 appSettings。
    /// </summary>
    public static class ConfigHelper
    {
        /// <summary>设置文件的完整路径</summary>
        public static string ConfigFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AppSettings.config");

        static readonly object _lock = new object();

        /// <summary>读取设置，键不存在时返回 ""</summary>
        public static string GetAppConfig(string key)
        {
            lock (_lock)
            {
                // A missing file reads as empty for every key; nothing is created until the first
                // update.
                if (!File.Exists(ConfigFile)) return "";
                var add = Find(XDocument.Load(ConfigFile), key);
                // An add element with no value attribute also yields "", so callers cannot tell a
                // missing key from an empty value.
                return add == null ? "" : (string)add.Attribute("value") ?? "";
            }
        }

        /// <summary>写入设置，键不存在时新增</summary>
        public static void UpdateAppConfig(string key, string value)
        {
            lock (_lock)
            {
                // With no file yet, this starts from a bare configuration root, and the
                // appSettings section is created below when the first key is added.
                var doc = File.Exists(ConfigFile) ? XDocument.Load(ConfigFile) : new XDocument(new XElement("configuration"));
                var add = Find(doc, key);
                if (add == null)
                {
                    var settings = doc.Root.Element("appSettings");
                    if (settings == null) doc.Root.Add(settings = new XElement("appSettings"));
                    settings.Add(add = new XElement("add", new XAttribute("key", key)));
                }
                add.SetAttributeValue("value", value);
                doc.Save(ConfigFile);
            }
        }

        static XElement Find(XDocument doc, string key)
        {
            var settings = doc.Root?.Element("appSettings");
            // Keys match case-sensitively and the first matching add element wins; a null Root or
            // a missing appSettings section gives null.
            return settings?.Elements("add").FirstOrDefault(o => (string)o.Attribute("key") == key);
        }
    }
}
