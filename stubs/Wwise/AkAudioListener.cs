// Stand-in for Wwise's AkAudioListener: the component that makes its GameObject a listener; nothing is heard.
using UnityEngine;

public class AkAudioListener : MonoBehaviour
{
}
