/*
 * Turns one value into bytes and back. Encode picks a layout from the value's runtime type. Decode
 * must be given that same type, because the bytes carry no type tag. Write and Read test the types
 * in the same order, so a value takes the same branch both ways. Vectors, matrices, quaternions,
 * attitudes and locations all use the count-prefixed double list of WriteDoubles and ReadDoubles.
 */
using System;
using System.IO;
using System.Linq;
using TorteDex.Maths.Kinematics;
using TorteDex.Maths.LinearAlgebra;
using TorteDex.Maths.Navigation;

namespace TorteDex.SensorExplorer.Model.Data
{
    /// <summary>
    /// The bytes of one data stream value in a saved recording: numbers, enums (as Int64), times,
    /// text, vectors, matrices, attitudes and locations, and classes that wrap a single number in a
    /// Value property (as the INS status does). Values of any other type are not kept.
    /// </summary>
    internal static class ValueCodec
    {
        /// <summary>The value's bytes, or null when there is no value or it cannot be kept.</summary>
        public static byte[] Encode(object value)
        {
            if (value == null)
                return null;
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            if (!Write(writer, value))
                return null;
            // Flush so every byte the writer holds reaches the stream before ToArray copies it.
            writer.Flush();
            return stream.ToArray();
        }

        public static object Decode(byte[] data, Type type)
        {
            // Any failure while reading yields null: null or truncated data, or a type with no
            // matching property or constructor.
            try
            {
                return Read(new BinaryReader(new MemoryStream(data)), type);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static bool Write(BinaryWriter w, object value)
        {
            var type = value.GetType();
            // Enums come first and are stored as Int64, so any underlying enum type fits in 8
            // bytes. Double and float come before IsPrimitive, so they keep an 8-byte double
            // instead of the 16-byte decimal used for other primitives. For example, int 5 is
            // written as decimal 5 and read back through Convert.ChangeType as 5.
            if (type.IsEnum)
                w.Write(Convert.ToInt64(value));
            else if (value is DateTime)
                w.Write(((DateTime)value).Ticks);
            else if (value is string)
                w.Write((string)value);
            else if (value is double || value is float)
                w.Write(Convert.ToDouble(value));
            else if (type.IsPrimitive)
                w.Write(Convert.ToDecimal(value));
            else if (value is Vector)
                WriteDoubles(w, ((Vector)value).ToArray());
            else if (value is Matrix)
            {
                var m = (Matrix)value;
                // Rows and columns go ahead of the elements so Read can rebuild the shape before
                // it reads the double list.
                w.Write(m.RowCount);
                w.Write(m.ColumnCount);
                WriteDoubles(w, m.ToArray().Cast<double>().ToArray());
            }
            else if (value is Quaternion)
                WriteQuaternion(w, (Quaternion)value);
            else if (value is Attitude)
                WriteQuaternion(w, ((Attitude)value).AsQuat);
            else if (value is YawPitchRoll)
                WriteDoubles(w, ((YawPitchRoll)value).ToArray());
            else if (value is Location)
                WriteDoubles(w, ((Location)value).Lla.ToArray());
            else
            {
                var wrapped = type.GetProperty("Value");
                // Any other type is kept only if it has a primitive Value property and a
                // constructor taking that type, because Read rebuilds it through that constructor.
                // Otherwise Write reports false and Encode returns null.
                if (wrapped == null || !wrapped.PropertyType.IsPrimitive || type.GetConstructor(new[] { wrapped.PropertyType }) == null)
                    return false;
                w.Write(Convert.ToDecimal(wrapped.GetValue(value, null)));
            }
            return true;
        }

        private static object Read(BinaryReader r, Type type)
        {
            if (type.IsEnum)
                return Enum.ToObject(type, r.ReadInt64());
            if (type == typeof(DateTime))
                return new DateTime(r.ReadInt64());
            if (type == typeof(string))
                return r.ReadString();
            if (type == typeof(double) || type == typeof(float))
                return Convert.ChangeType(r.ReadDouble(), type);
            if (type.IsPrimitive)
                return Convert.ChangeType(r.ReadDecimal(), type);
            if (typeof(Vector).IsAssignableFrom(type))
                return Activator.CreateInstance(type, new object[] { ReadDoubles(r) });
            if (typeof(Matrix).IsAssignableFrom(type))
            {
                int rows = r.ReadInt32(), columns = r.ReadInt32();
                var matrix = new Matrix(rows, columns, ReadDoubles(r), true);
                // A subclass of Matrix is rebuilt by passing the plain matrix to its constructor.
                return type == typeof(Matrix) ? matrix : Activator.CreateInstance(type, matrix);
            }
            if (type == typeof(Quaternion))
                return ReadQuaternion(r);
            if (type == typeof(Attitude))
                return new Attitude(ReadQuaternion(r));
            if (type == typeof(YawPitchRoll) || type == typeof(Location))
            {
                var d = ReadDoubles(r);
                // Both are read as one counted double list, of which only the first three values
                // are used.
                return type == typeof(Location) ? (object)Location.CreateFromLla(d[0], d[1], d[2]) : new YawPitchRoll(d[0], d[1], d[2]);
            }
            // Mirrors the Value-property branch of Write: the stored decimal is converted to the
            // property's type and passed to the constructor.
            var valueType = type.GetProperty("Value").PropertyType;
            return Activator.CreateInstance(type, Convert.ChangeType(r.ReadDecimal(), valueType));
        }

        private static void WriteQuaternion(BinaryWriter w, Quaternion q)
        {
            WriteDoubles(w, q.X, q.Y, q.Z, q.W);
        }

        private static Quaternion ReadQuaternion(BinaryReader r)
        {
            var d = ReadDoubles(r);
            return new Quaternion(d[0], d[1], d[2], d[3]);
        }

        private static void WriteDoubles(BinaryWriter w, params double[] values)
        {
            // Layout is an Int32 count, then 8 bytes per double, so a quaternion takes 4 + 4 × 8 =
            // 36 bytes.
            w.Write(values.Length);
            foreach (var v in values)
                w.Write(v);
        }

        private static double[] ReadDoubles(BinaryReader r)
        {
            var values = new double[r.ReadInt32()];
            for (int i = 0; i < values.Length; i++)
                values[i] = r.ReadDouble();
            return values;
        }
    }
}
