namespace Pos.Services
{
    /// <summary>
    /// Idle time-out: once started, after <c>idleSeconds</c> without a <see cref="Reset"/> it counts the last
    /// <c>warningSeconds</c> down (<see cref="OnTick"/> each second, with the seconds remaining; <see cref="OnWarning"/>
    /// right after the first) and raises <see cref="OnTimeout"/> at zero. <see cref="Reset"/> (any activity) starts the
    /// wait over; <see cref="Stop"/> ends it.
    /// </summary>
    public class IdleService : IIdleService, IDisposable
    {
        private readonly int idleSeconds;
        private readonly int warningSeconds;
        private readonly object gate = new();
        private Timer? timer;
        private int elapsed;

        public event Action? OnWarning;
        public event Action<int>? OnTick;
        public event Action? OnTimeout;

        public IdleService(int idleSeconds = 90, int warningSeconds = 30)
        {
            this.idleSeconds = idleSeconds;
            this.warningSeconds = warningSeconds;
        }

        public void Start()
        {
            lock (gate)
            {
                elapsed = 0;
                timer ??= new Timer(_ => Tick(), null, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1));
            }
        }

        public void Reset()
        {
            lock (gate)
            {
                elapsed = 0;
            }
        }

        public void Stop()
        {
            lock (gate)
            {
                timer?.Dispose();
                timer = null;
                elapsed = 0;
            }
        }

        private void Tick()
        {
            int now;
            lock (gate)
            {
                if (timer == null) return;
                now = ++elapsed;
            }

            var remaining = idleSeconds + warningSeconds - now;
            if (now >= idleSeconds && remaining > 0)
                OnTick?.Invoke(remaining);
            if (now == idleSeconds)
                OnWarning?.Invoke();
            if (remaining <= 0)
            {
                Stop();
                OnTimeout?.Invoke();
            }
        }

        public void Dispose() => Stop();
    }
}
