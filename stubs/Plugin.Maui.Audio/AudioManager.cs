// Stand-in for the Plugin.Maui.Audio package (AudioManager, IAudioManager, IAudioPlayer). There is no sound device
// here: a player releases the audio stream it is made from at once, and Play() has nothing to play it on.
namespace Plugin.Maui.Audio;

public interface IAudioManager
{
    IAudioPlayer CreatePlayer(Stream audioStream);
}

public interface IAudioPlayer
{
    void Play();
}

public class AudioManager : IAudioManager
{
    public static IAudioManager Current { get; } = new AudioManager();

    public IAudioPlayer CreatePlayer(Stream audioStream)
    {
        audioStream.Dispose();
        return new AudioPlayer();
    }

    sealed class AudioPlayer : IAudioPlayer
    {
        public void Play() { }
    }
}
