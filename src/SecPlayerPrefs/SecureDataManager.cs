/*
 * Keeps one object of type T as an XML string under a key in SecurePlayerPrefs. The constructor
 * loads it once: it deserializes the stored string, or creates a new T when the key is absent. Get
 * returns that cached object. Save serializes the object it is given to UTF-8 XML, writes and
 * flushes it, and leaves the cached object unchanged.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace SecPlayerPrefs {
    public class SecureDataManager<T> where T : new() {
        private T stats;

        private string key;

        // --- Methodes Publiques

        public SecureDataManager(string filename) {
            this.key = filename;
            stats = Load();
        }

        public T Get() {
            return stats;
        }

        // --- Methodes Privées

        private T Load() {
            if (SecurePlayerPrefs.HasKey(key)) {
                return DeserializeObject(SecurePlayerPrefs.GetString(key));
            } else {
                return new T();
            }
        }

        public void Save(T stats) {
            String xmlizedString = SerializeObject(stats);
            SecurePlayerPrefs.SetString(key, xmlizedString);
            SecurePlayerPrefs.Save();
        }

        private String SerializeObject(T pObject) {
            MemoryStream memoryStream = new MemoryStream();
            // XmlSerializer needs T to be public with a public parameterless constructor, which
            // the new() constraint partly covers.
            XmlSerializer xs = new XmlSerializer(typeof(T));
            XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
            xs.Serialize(xmlTextWriter, pObject);
            return UTF8ByteArrayToString(memoryStream.ToArray());
        }

        private T DeserializeObject(String pXmlizedString) {
            XmlSerializer xs = new XmlSerializer(typeof(T));
            MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(pXmlizedString));
            // DTD processing is prohibited and no resolver is set, so input that contains a DTD
            // throws instead of deserializing.
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            using (XmlReader reader = XmlReader.Create(memoryStream, settings)) {
                return (T) xs.Deserialize(reader);
            }
        }

        private static String UTF8ByteArrayToString(Byte[] characters) {
            return new UTF8Encoding().GetString(characters);
        }

        private static Byte[] StringToUTF8ByteArray(string pXmlString) {
            return new UTF8Encoding().GetBytes(pXmlString);
        }
    }
}
