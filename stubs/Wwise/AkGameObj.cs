// Stand-in for Wwise's AkGameObj: the component that makes its GameObject a sound emitter; nothing is heard.
using UnityEngine;

public class AkGameObj : MonoBehaviour
{
}
