/*
 * Exports a data set to a KML file that Google Earth can play back. LoadOptions gives the options
 * view only the data streams of type Location. Export takes the stream chosen there, and throws
 * InvalidOperationException when none is chosen. It collects a UTC time and a coordinate for each
 * record that holds a location, then writes them as one gx:Track inside a placemark. The options
 * view passed to both methods must be a GoogleEarthOptionsView, or the casts throw.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using TorteDex.Maths.Navigation;
using TorteDex.SensorExplorer.Views.Data.Export;

namespace TorteDex.SensorExplorer.Model.Data.Export
{
    /// <summary>
    /// Writes the chosen position data stream as a Google Earth track: a KML placemark, named after
    /// the sensor, whose gx:Track gives the time of every position, so that Google Earth can play
    /// the journey back.
    /// </summary>
    internal class GoogleEarthDataExporter : IDataExporter
    {
        private const string KmlNamespace = "http://www.opengis.net/kml/2.2";
        /// <summary>
        /// Namespace of the gx extension elements, used for Track and coord.
        /// </summary>
        private const string GxNamespace = "http://www.google.com/kml/ext/2.2";

        private readonly IHacks _hacks;

        public GoogleEarthDataExporter(IHacks hacks)
        {
            _hacks = hacks;
        }

        public string FileFilter
        {
            get { return "Google Earth KML (*.kml)|*.kml"; }
        }

        /// <summary>
        /// Only Location streams are offered, so the chosen stream's values can be read as
        /// locations.
        /// </summary>
        public void LoadOptions(IDataSet data, Control optionsView)
        {
            ((GoogleEarthOptionsView)optionsView).SetDataStreams(Array.FindAll(data.DataStreams, ds => ds.Type == typeof(Location)));
        }

        public void Export(IDataSet data, Control optionsView, string fileName)
        {
            var position = ((GoogleEarthOptionsView)optionsView).SelectedDataStream;
            if (position == null)
                throw new InvalidOperationException("The recording holds no position data.");
            var index = Array.IndexOf(data.DataStreams, position);
            // The placemark takes the sensor's name when the device object is a Sensor, and the
            // raw source id otherwise.
            var sensor = _hacks.GetDeviceObjectForSourceId(position.SourceId) as Sensor;

            // The two lists are filled together, so the nth time belongs to the nth coordinate,
            // which is how gx:Track pairs its when and coord elements.
            var whens = new List<string>();
            var coords = new List<string>();
            foreach (DataRecord record in data)
            {
                var location = record.Data[index] as Location;
                // A record with no location for this stream (null or another type) is left out of
                // both lists, keeping them the same length.
                if (location == null)
                    continue;
                whens.Add(record.Timestamp.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture));
                // gx:coord wants longitude, latitude and altitude; since Lla lists latitude,
                // longitude, altitude, Y comes first. R and the invariant culture give exact
                // numbers with a dot separator.
                coords.Add(string.Format(CultureInfo.InvariantCulture, "{0:R} {1:R} {2:R}", location.Lla.Y, location.Lla.X, location.Lla.Z));
            }

            // No byte order mark, and indented output.
            var settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true };
            using (var writer = XmlWriter.Create(fileName, settings))
            {
                writer.WriteStartElement("kml", KmlNamespace);
                // Declares the gx prefix on the root, so Track and coord are written as gx:
                // elements.
                writer.WriteAttributeString("xmlns", "gx", null, GxNamespace);
                writer.WriteStartElement("Document");
                writer.WriteElementString("name", data.Name);
                writer.WriteStartElement("Placemark");
                writer.WriteElementString("name", sensor != null ? sensor.Name : position.SourceId);
                writer.WriteStartElement("Track", GxNamespace);
                // Absolute means the altitudes are heights above sea level, not above the ground.
                writer.WriteElementString("altitudeMode", "absolute");
                foreach (var when in whens)
                    writer.WriteElementString("when", when);
                foreach (var coord in coords)
                    writer.WriteElementString("coord", GxNamespace, coord);
                // These four calls close Track, Placemark, Document and kml, in that order.
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }
    }
}
