namespace TorteDex.SensorExplorer.Model.Graphics
{
    /// <summary>The side of the laptop an express card sensor sits in.</summary>
    public enum ExpressCardLocation
    {
        Left = 0,
        LeftSide = Left,
        Right = 1,
        RightSide = Right
    }

    public interface IGraphicsSystem
    {
        IBasic3DView CreateNew3DView();
        IBasic3DView CreateNewPanoramicView();
    }
}
