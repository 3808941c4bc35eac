// Stand-in for the maker's TorteDex.Gis.GoogleEarth.KmlGenerator: writes a path as a KML document
// (one Placemark with a LineString of longitude,latitude,altitude coordinates).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using TorteDex.Maths.LinearAlgebra;

namespace TorteDex.Gis.GoogleEarth
{
    public static class KmlGenerator
    {
        private const string KmlNamespace = "http://www.opengis.net/kml/2.2";

        /// <param name="llaPoints">X latitude and Y longitude in degrees, Z altitude in metres.</param>
        /// <param name="outputStream">Written to and left open.</param>
        public static void GenerateKmlPath(List<Vector3> llaPoints, Stream outputStream)
        {
            var settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true, CloseOutput = false };
            using (var writer = XmlWriter.Create(outputStream, settings))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("kml", KmlNamespace);
                writer.WriteStartElement("Document");
                writer.WriteElementString("name", "Path");
                writer.WriteStartElement("Placemark");
                writer.WriteElementString("name", "Path");
                writer.WriteStartElement("LineString");
                writer.WriteElementString("altitudeMode", "absolute");

                var coordinates = new StringBuilder();
                foreach (var lla in llaPoints)
                    coordinates.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0:R},{1:R},{2:R}", lla.Y, lla.X, lla.Z));
                writer.WriteElementString("coordinates", coordinates.ToString());

                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
        }
    }
}
