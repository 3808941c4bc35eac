/*
 * Writes the path of one location stream of a data set as KML. It finds that stream's column by
 * reference equality in dataSet.DataStreams and throws InvalidOperationException if the stream is
 * absent. It then collects the LLA vector of every record whose value in that column is a Location
 * and hands the points to KmlGenerator to write to the output stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TorteDex.Gis.GoogleEarth;
using TorteDex.Maths.LinearAlgebra;
using TorteDex.Maths.Navigation;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Data;

namespace TorteDex.SensorExplorer.GoogleEarth
{
    class SeKmlGenerator
    {
        public static void GenerateKmlPath(IDataSet dataSet, DataStream pathDataStream, Stream outputStream)
        {
            int positionIndex = -1;
            for (int i = 0; i < dataSet.DataStreams.Length; i++)
            {
                if (dataSet.DataStreams[i] == pathDataStream)
                {
                    positionIndex = i;
                    break;
                }
            }
            if (positionIndex == -1)
                throw new InvalidOperationException("The provided DataSet does not contain the path DataStream.");

            List<Vector3> llaPoints = new List<Vector3>();
            foreach (DataRecord dataRecord in dataSet)
            {
                Location location = dataRecord.Data[positionIndex] as Location;
                // Records with a null or non-Location value in that column are skipped, and the
                // path continues with the next record.
                if (location != null)
                    llaPoints.Add(location.Lla);
            }

            KmlGenerator.GenerateKmlPath(llaPoints, outputStream);
        }
    }
}
