// Stand-in for the Plugin.Maui.Audio package (AudioManager, IAudioManager, IAudioPlayer). There is no sound device
// here: a player reads the whole audio stream when created, and Play() counts each playing of it in PlayCount.
namespace Plugin.Maui.Audio;

public interface IAudioManager
{
    IAudioPlayer CreatePlayer(Stream audioStream);
}

public interface IAudioPlayer
{
    int PlayCount { get; }

    void Play();
}

public class AudioManager : IAudioManager
{
    public static IAudioManager Current { get; } = new AudioManager();

    public IAudioPlayer CreatePlayer(Stream audioStream) => new AudioPlayer(audioStream);

    sealed class AudioPlayer : IAudioPlayer
    {
        readonly byte[] audio;
        int playCount;

        public AudioPlayer(Stream audioStream)
        {
            ArgumentNullException.ThrowIfNull(audioStream);
            using (audioStream)
            {
                using var buffer = new MemoryStream();
                audioStream.CopyTo(buffer);
                audio = buffer.ToArray();
            }
        }

        public int PlayCount => playCount;

        public void Play()
        {
            if (audio.Length > 0)
                Interlocked.Increment(ref playCount);
        }
    }
}
