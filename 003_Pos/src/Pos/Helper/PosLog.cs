namespace Pos.Helper
{
    /// <summary>
    /// The app's own log lines (enrolment, printing, cart and hub fall-backs), written to the console of the host.
    /// </summary>
    public static class PosLog
    {
        public static void Info(string message) => Write("info", message);

        public static void Warn(string message) => Write("warn", message);

        public static void Warn(string message, Exception ex) => Write("warn", $"{message}: {ex}");

        private static void Write(string level, string message) => Console.WriteLine($"{DateTime.Now:HH:mm:ss} pos {level}: {message}");
    }
}
