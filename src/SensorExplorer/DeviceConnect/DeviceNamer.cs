/*
 * Gives each sensor a stable display name such as "Sensor A" or "Sensor B", and remembers names by
 * sensor id so the same sensor gets the same name again. The remembered names and the next letter
 * can be written to and read back from one XML section, so pairing SaveToXml with a later
 * LoadFromXml carries the naming over.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using TorteDex.SensorExplorer.Model;

namespace TorteDex.SensorExplorer.DeviceConnect
{
    class DeviceNamer
    {
        private const string ConfigSectionName = "DeviceNamer";
        private const string PreferredNamesDictionaryName = "PreferredNamesDictionary";

        /// <summary>
        /// Advances by character code for each new name. It is stored in the XML so that restored
        /// state continues from the same letter.
        /// </summary>
        private char _nextSensorLetter = 'A';
        private readonly Dictionary<string, string> _preferredNames = new Dictionary<string,string>();

        public string DetermineDeviceName(Sensor sensor)
        {
            //Check the preferred names dictionary
            if (_preferredNames.ContainsKey(sensor.SensorId))
                return _preferredNames[sensor.SensorId];

            //If no preferred name let's come up with one
            string deviceName = "Sensor " + _nextSensorLetter;
            _nextSensorLetter++;

            //Try to add it to the preferred names dict if it is valid
            if (sensor.SensorId != "N/A")
                _preferredNames.Add(sensor.SensorId, deviceName);

            return deviceName;
        }

        public void LoadFromXml(XmlReader xmlReader)
        {
            XDocument xdoc = XDocument.Load(xmlReader);

            //Load next letter
            XElement nextLetterElem = xdoc.Element(ConfigSectionName).Element("NextSensorLetter");
            // Only the first character of the stored text is used, and an empty element throws.
            _nextSensorLetter = nextLetterElem.Value[0];

            //Load dictionary
            XElement dictElem = xdoc.Element(ConfigSectionName).Element(PreferredNamesDictionaryName);
            // Existing names are replaced rather than merged. A duplicate key in the XML makes Add
            // throw.
            _preferredNames.Clear();
            foreach (var elem in dictElem.Elements("KeyValuePair"))
            {
                string key = elem.Element("Key").Value;
                string value = elem.Element("Value").Value;
                _preferredNames.Add(key, value);
            }
        }

        public void SaveToXml(XmlWriter xmlWriter)
        {
            //write out section name
            xmlWriter.WriteStartElement(ConfigSectionName);

            //write out next letter
            xmlWriter.WriteStartElement("NextSensorLetter");
            xmlWriter.WriteValue(_nextSensorLetter.ToString());
            xmlWriter.WriteEndElement();

            //write out dictionary
            xmlWriter.WriteStartElement(PreferredNamesDictionaryName);
            foreach (var keyVal in _preferredNames)
            {
                xmlWriter.WriteStartElement("KeyValuePair");

                xmlWriter.WriteStartElement("Key");
                // CDATA keeps ids or names that contain markup characters intact, and LoadFromXml
                // reads them back through XElement.Value.
                xmlWriter.WriteCData(keyVal.Key);
                xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("Value");
                xmlWriter.WriteCData(keyVal.Value);
                xmlWriter.WriteEndElement();

                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();


            //write out closing and close section name
            xmlWriter.WriteEndElement();
        }
    }
}
