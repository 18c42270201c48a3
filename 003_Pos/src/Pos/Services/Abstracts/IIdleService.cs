/*
 * Idle timer contract: start, reset and stop, raising warning, countdown and timeout events.
 */
namespace Pos.Services;

public interface IIdleService
{
    event Action OnWarning;
    event Action<int> OnTick;   // seconds remaining
    event Action OnTimeout;

    void Start();
    void Reset();
    void Stop();
}
