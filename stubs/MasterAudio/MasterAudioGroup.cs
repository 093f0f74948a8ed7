// Stand-in for Dark Tonic's Master Audio sound group component (DarkTonic.MasterAudio.MasterAudioGroup); the game only holds a reference to one.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudioGroup : MonoBehaviour
    {
    }
}
