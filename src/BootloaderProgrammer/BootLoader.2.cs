namespace BootloaderProgrammer
{
    //*************************************
    internal delegate void Printer(string s, int level);

    //*************************************
    internal delegate void Progress(float percent);
}
