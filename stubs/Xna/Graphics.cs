// Stand-in for the XNA Framework's SpriteBatch and Texture2D: fields of these types are declared
// (GraphicsView, PanoramicView) but nothing is called on them, so they are empty types.
// Their namespace also makes Microsoft.Xna.Framework a namespace for the files that import it.
namespace Microsoft.Xna.Framework.Graphics
{
    public class SpriteBatch
    {
    }

    public class Texture2D
    {
    }
}
