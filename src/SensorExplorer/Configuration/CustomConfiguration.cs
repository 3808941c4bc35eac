/*
 * Keeps user settings as a string-to-string dictionary, deserialized at construction from the JSON
 * text in the CustomSettings application setting. Typed properties read and write that dictionary
 * in memory. Nothing persists until SaveConfiguration serializes the dictionary back and saves the
 * settings.
 */
using System.Collections.Generic;
using System.Text;
using System.Web.Script.Serialization;

namespace TorteDex.SensorExplorer.Configuration
{
    internal class CustomConfiguration
    {
        private const string ExtraFeaturesEnabledText = "ExtraFeaturesEnabled";
        private const string CustomTerminalCommandsText = "CustomTerminalCommands";
        private const string LastComputedHsiParametersText = "LastComputedHsiParameters";

        private readonly Dictionary<string, string> _rawConfig;

        /// <summary>
        /// The flag is the presence of the key. Its stored value is never read, and setting false
        /// removes the key.
        /// </summary>
        public bool IsExtraFeaturesEnabled
        {
            get
            {
                return _rawConfig.ContainsKey(ExtraFeaturesEnabledText);
            }
            set
            {
                if (value)
                {
                    _rawConfig[ExtraFeaturesEnabledText] = "true";
                }
                else if (_rawConfig.ContainsKey(ExtraFeaturesEnabledText))
                {
                    _rawConfig.Remove(ExtraFeaturesEnabledText);
                }
            }
        }
        /// <summary>
        /// Setting null removes the key, so the getter then returns null.
        /// </summary>
        public string CustomTerminalCommandsSaveString
        {
            get
            {
                if (!_rawConfig.ContainsKey(CustomTerminalCommandsText))
                {
                    return null;
                }

                return _rawConfig[CustomTerminalCommandsText];
            }
            set
            {
                if (value == null)
                {
                    _rawConfig.Remove(CustomTerminalCommandsText);
                    return;
                }

                _rawConfig[CustomTerminalCommandsText] = value;
            }
        }
        /// <summary>
        /// Stored as twelve values joined by '|', each written with the "r" round-trip format; for
        /// example, 1.5 and 0.25 start the string as "1.5|0.25|". The setter reads indices 0
        /// through 11, so the array needs at least twelve entries. The getter parses the first
        /// twelve fields.
        /// </summary>
        public double[] LastComputedHsiParameters
        {
            get
            {
                if (!_rawConfig.ContainsKey(LastComputedHsiParametersText))
                {
                    return null;
                }

                var raw = _rawConfig[LastComputedHsiParametersText];

                var splitRaw = raw.Split('|');
                var values = new double[12];
                for (var i = 0; i < 12; i++)
                {
                    values[i] = double.Parse(splitRaw[i]);
                }

                return values;
            }
            set
            {
                var sb = new StringBuilder();
                for (var i = 0; i < 12; i++)
                {
                    sb.Append(value[i].ToString("r"));
                    if (i != 11)
                    {
                        sb.Append("|");
                    }
                }
                _rawConfig[LastComputedHsiParametersText] = sb.ToString();
            }
        }

        /// <summary>
        /// An empty or missing setting yields an empty dictionary without calling the deserializer.
        /// </summary>
        public CustomConfiguration()
        {
            var settingJson = Properties.Settings.Default.CustomSettings;

            if (!string.IsNullOrEmpty(settingJson))
            {
                var jss = new JavaScriptSerializer();
                _rawConfig = (Dictionary<string, string>)jss.Deserialize(Properties.Settings.Default.CustomSettings, typeof(Dictionary<string, string>));
            }
            else
            {
                _rawConfig = new Dictionary<string, string>();
            }
        }

        /// <summary>
        /// Writes the whole dictionary, replacing the previous CustomSettings value, then saves the
        /// settings.
        /// </summary>
        public void SaveConfiguration()
        {
            var jsonSerializer = new JavaScriptSerializer();
            Properties.Settings.Default.CustomSettings = jsonSerializer.Serialize(_rawConfig);
            Properties.Settings.Default.Save();
        }
    }
}
