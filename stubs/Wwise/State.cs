// Stand-in for AK.Wwise.State: a state field; setting it changes nothing that is heard.
namespace AK.Wwise
{
    [System.Serializable]
    public class State : BaseType
    {
        public void SetValue()
        {
        }
    }
}
