/*
 * Holds the save folder and proxy server the user chose, stored as UserSettings.xml in the
 * application's base directory. SerializeCredentials overwrites that file with the given settings.
 * DeserializeCredentials reads it back, or returns fresh defaults when it is absent. XmlSerializer
 * maps the two public read-write properties and builds instances through the parameterless
 * constructor.
 */
#region Using Directives

using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Serialization;

#endregion

namespace SELLEVO.WindowsMarketPlace
{
    [Serializable]
    public class UserSettings : ISerializable
    {
        #region "Constructor"
        /// <summary>
        /// Both fields default to empty strings, which the catalog requests treat as no proxy and
        /// the Settings page treats as no folder chosen.
        /// </summary>
        public UserSettings()
        {
            SavePath = "";
            ProxyServer = "";
        }
        #endregion


        #region "Properties"
        public string SavePath { get; set; }
        public string ProxyServer { get; set; }
        #endregion


        public override string ToString()
        {
            return "Settings";
        }


        /// <summary>
        /// Supplies the two properties by name to runtime serialization through ISerializable. The
        /// XML file path below uses XmlSerializer and does not call this.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("SavePath", SavePath);
            info.AddValue("ProxyServer", ProxyServer);
        }

        
        #region "Serialize / Deserialize Credentials"
        public static void SerializeCredentials(UserSettings _userSettings)
        {
            string szFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UserSettings.xml");
            
            XmlSerializer xmlSettingsSerializer = new XmlSerializer(typeof (UserSettings));
            // StreamWriter creates or truncates the file, so each save replaces the previous
            // settings wholly.
            TextWriter textWriter = new StreamWriter(szFilePath);
            xmlSettingsSerializer.Serialize(textWriter, _userSettings);
            textWriter.Close();
        }


        public static UserSettings DeserializeCredentials()
        {
            UserSettings userSettings = null;

            string szFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UserSettings.xml");

            // A missing file, such as on first run, yields default settings rather than an error.
            if(File.Exists(szFilePath))
            {
                XmlSerializer xmlSettingsSerializer = new XmlSerializer(typeof (UserSettings));
                TextReader textReader = new StreamReader(szFilePath);
                userSettings = (UserSettings) xmlSettingsSerializer.Deserialize(textReader);
                textReader.Close();
            }
            else
            {
                userSettings = new UserSettings();
            }
            
            return userSettings;
        }
        #endregion
    }
}
