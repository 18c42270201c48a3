/*
 * Declares asynchronous start and stop calls and a synchronous Dispose, which together make up a
 * service's lifecycle.
 */
namespace Pos.Services
{
    public interface ITimedHostedService
    {
        Task StartAsync();
        Task StopAsync();
        void Dispose();
    }
}
