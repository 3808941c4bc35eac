// Stand-in for the maker's IPollingAgent: something that queries a device again and again once
// started.
namespace TorteDex.Devices
{
    public interface IPollingAgent
    {
        void StartPolling();
    }
}
