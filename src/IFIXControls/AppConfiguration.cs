/*
 * Loads a flat key/value configuration from an XML file when an AppConfiguration is constructed,
 * and reports any failure as AppConfigException. LoadConfig looks for the file first in a conf
 * folder under the application base directory and then in a fixed fallback folder. It reads the
 * key and value attributes of each child of the root element into the public dictionary.
 */
namespace SYTERIA.IFIXControls
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;

    public class AppConfiguration
    {
        public Dictionary<string, string> ConfigDictionary;
        private readonly string _defaultConfigFileName = "Config.xml";
        /// <summary>
        /// This fallback folder is searched, under its config subfolder, only when the file is
        /// absent from the application's own conf folder.
        /// </summary>
        private readonly string _defaultConfigFilePath = @"c:\AlertControls\";

        public AppConfiguration()
        {
            LoadConfig(this._defaultConfigFileName);
        }

        public AppConfiguration(string configFile)
        {
            LoadConfig(configFile);
        }

        private void LoadConfig(string fileName)
        {
            try
            {
                // The path is built by plain concatenation, so the default name resolves to the
                // base directory followed by conf\Config.xml.
                string path = AppDomain.CurrentDomain.BaseDirectory + "conf\\" + fileName;
                if (!File.Exists(path))
                {
                    path = _defaultConfigFilePath + @"config\" + fileName;
                    if (!File.Exists(path))
                    {
                        // The catch below intercepts this throw, so callers get an
                        // AppConfigException carrying the base message, with this one as its inner
                        // exception.
                        throw new AppConfigException("找不到配置文件！");
                    }
                }
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.IgnoreComments = true;
                using (XmlReader reader = XmlReader.Create(path, settings))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(reader);
                    XmlNode docElement = doc.DocumentElement;
                    ConfigDictionary = new Dictionary<string, string>();
                    if (docElement.HasChildNodes)
                    {
                        foreach (XmlNode node in docElement.ChildNodes)
                        {
                            string key = node.Attributes["key"] == null ? "" : node.Attributes["key"].Value;
                            string value = node.Attributes["value"] == null ? "" : node.Attributes["value"].Value;
                            // A node that lacks either attribute, or has an empty one, is skipped
                            // without error. A repeated key makes Dictionary.Add throw, and that
                            // exception also ends up wrapped in AppConfigException.
                            if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(value))
                            {
                                ConfigDictionary.Add(key, value);
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                throw new AppConfigException(exception);
            }
        }
    }
}

namespace SYTERIA.IFIXControls
{
    #region Namespaces

    using System;
    using System.Runtime.Serialization;

    #endregion

    /// <summary>
    ///     应用程序配置文件异常
    /// </summary>
    [Serializable]
    public class AppConfigException : ApplicationException
    {
        /// <summary>
        /// This message is used by the parameterless and inner-exception constructors.
        /// </summary>
        private const string baseMessage = "读取配置文件时出错！";

        #region Constructors

        /// <summary>
        ///     应用程序配置文件异常
        /// </summary>
        public AppConfigException()
            : base(baseMessage)
        {
        }

        /// <summary>
        ///     应用程序配置文件异常
        /// </summary>
        /// <param name="innerException">第一个异常</param>
        public AppConfigException(Exception innerException)
            : base(baseMessage, innerException)
        {
        }

        public AppConfigException(string message)
            : base(message)
        {
        }

        public AppConfigException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// This is the serialization constructor, which lets the Serializable exception be
        /// deserialized.
        /// </summary>
        protected AppConfigException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #endregion
    }
}
