// Stand-in for the native 3D view library's maths types (vec3f, Conv). They live in vnse.Math so that
// no namespace TorteDex.Math hides System.Math in the program's TorteDex.* namespaces.
namespace vnse.Math
{
    /// <summary>A vector of three floats (an attitude as yaw, pitch, roll, a direction, or a colour as red, green, blue).</summary>
    public struct vec3f
    {
        public readonly float X;
        public readonly float Y;
        public readonly float Z;

        public vec3f(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public float DotProduct(vec3f other)
        {
            return X * other.X + Y * other.Y + Z * other.Z;
        }
    }

    public static class Conv
    {
        public static float Deg2Rad(float degrees)
        {
            return degrees * (float)System.Math.PI / 180f;
        }
    }
}
