// Stand-in for the Krypton Toolkit's KryptonCommand: src/ only names the type.
using System.ComponentModel;

namespace ComponentFactory.Krypton.Toolkit
{
    public class KryptonCommand : Component
    {
    }
}
