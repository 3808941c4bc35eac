// Stand-in for the maker's TorteDex.Maths.LinearAlgebra.Vector, Vector2 and Vector3: vectors of
// doubles that callers change in place (Vector3's X, Y, Z are elements 0, 1, 2).
using System;
using System.Globalization;
using System.Linq;

namespace TorteDex.Maths.LinearAlgebra
{
    public class Vector
    {
        private readonly double[] _values;

        public Vector()
            : this(0)
        {
        }

        public Vector(int size)
        {
            _values = new double[size];
        }

        /// <summary>
        /// Copies the values into a new vector.
        /// </summary>
        public Vector(double[] values)
        {
            _values = (double[])values.Clone();
        }

        public double this[int index]
        {
            get { return _values[index]; }
            set { _values[index] = value; }
        }

        public double ComputeMagnitude()
        {
            return Math.Sqrt(_values.Sum(v => v * v));
        }

        public double[] ToArray()
        {
            return (double[])_values.Clone();
        }

        public override bool Equals(object obj)
        {
            var other = obj as Vector;
            return other != null && _values.SequenceEqual(other._values);
        }

        public override int GetHashCode()
        {
            return _values.Aggregate(17, (hash, v) => hash * 31 + v.GetHashCode());
        }

        public override string ToString()
        {
            return "(" + string.Join(", ", _values.Select(v => v.ToString("G6", CultureInfo.CurrentCulture))) + ")";
        }
    }

    public class Vector2 : Vector
    {
        public Vector2()
            : base(2)
        {
        }

        public Vector2(double x, double y)
            : base(new[] { x, y })
        {
        }

        public double X
        {
            get { return this[0]; }
            set { this[0] = value; }
        }

        public double Y
        {
            get { return this[1]; }
            set { this[1] = value; }
        }
    }

    public class Vector3 : Vector
    {
        public Vector3()
            : base(3)
        {
        }

        public Vector3(double x, double y, double z)
            : base(new[] { x, y, z })
        {
        }

        public Vector3(double[] values)
            : base(values)
        {
            if (values.Length != 3)
                throw new ArgumentException("A Vector3 needs 3 values.");
        }

        /// <summary>
        /// Copies a vector of 3 elements.
        /// </summary>
        public Vector3(Vector other)
            : this(other.ToArray())
        {
        }

        /// <summary>
        /// A new zero vector on every call, so that changing one changes no other.
        /// </summary>
        public static Vector3 Zero
        {
            get { return new Vector3(); }
        }

        public double X
        {
            get { return this[0]; }
            set { this[0] = value; }
        }

        public double Y
        {
            get { return this[1]; }
            set { this[1] = value; }
        }

        public double Z
        {
            get { return this[2]; }
            set { this[2] = value; }
        }
    }
}
