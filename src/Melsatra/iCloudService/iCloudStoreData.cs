/*
 * Holds one backup as three name-keyed dictionaries and turns the whole object into UTF-8 JSON and
 * back for iCloudService. Adding under an existing key replaces the old value. The getters index
 * the dictionaries directly, so a missing key throws KeyNotFoundException; check HasAttKey or
 * HasFileKey first.
 */
namespace Melsatra.iCloudService
{
    using System.Collections.Generic;
    using System.IO;
    using System.Text.Json;
    using System.Text.Json.Serialization;

    /// <summary>
    /// One cloud backup record: named int and string attributes, and named files whose bytes are
    /// read when they are added.
    /// </summary>
    public class iCloudStoreData
    {
        [JsonInclude]
        private Dictionary<string, int> IntValues { get; set; } = new Dictionary<string, int>();

        [JsonInclude]
        private Dictionary<string, string> StringValues { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// System.Text.Json writes each byte array as a Base64 string, so file contents take about
        /// a third more room in the record.
        /// </summary>
        [JsonInclude]
        private Dictionary<string, byte[]> FileValues { get; set; } = new Dictionary<string, byte[]>();

        public void AddIntValue(string key, int value)
        {
            IntValues[key] = value;
        }

        public void AddStringValue(string key, string value)
        {
            StringValues[key] = value;
        }

        public void AddFileValue(string key, string filePath)
        {
            // The whole file is read at this moment, so later edits to it are not in the record. A
            // missing path throws here.
            FileValues[key] = File.ReadAllBytes(filePath);
        }

        public int GetIntByKey(string key)
        {
            return IntValues[key];
        }

        public string GetStringByKey(string key)
        {
            return StringValues[key];
        }

        public byte[] GetFileByKey(string key)
        {
            return FileValues[key];
        }

        /// <summary>
        /// True for an int or string attribute; files are asked with HasFileKey.
        /// </summary>
        public bool HasAttKey(string key)
        {
            // Each Add writes only to its own dictionary, so one key can exist as both an int and
            // a string.
            return IntValues.ContainsKey(key) || StringValues.ContainsKey(key);
        }

        public bool HasFileKey(string key)
        {
            return FileValues.ContainsKey(key);
        }

        internal byte[] ToBytes()
        {
            return JsonSerializer.SerializeToUtf8Bytes(this);
        }

        internal static iCloudStoreData FromBytes(byte[] bytes)
        {
            return JsonSerializer.Deserialize<iCloudStoreData>(bytes);
        }
    }
}
