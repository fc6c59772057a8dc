// Stand-in for AK.Wwise.Switch: a switch field; setting it on an object changes nothing that is heard.
using UnityEngine;

namespace AK.Wwise
{
    [System.Serializable]
    public class Switch : BaseType
    {
        public void SetValue(GameObject gameObject)
        {
        }
    }
}
