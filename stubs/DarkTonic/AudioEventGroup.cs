// Stand-in for the audio library's event group (DarkTonic.MasterAudio.AudioEventGroup), which
// ICustomEventReceiver names; no member of it is called.
namespace DarkTonic.MasterAudio
{
    public class AudioEventGroup
    {
    }
}
