// Stand-in for AK.Wwise.Bank: a sound bank field; no bank file ships here, so loading leaves nothing loaded.
namespace AK.Wwise
{
    [System.Serializable]
    public class Bank : BaseType
    {
        public void Load()
        {
        }

        public void Unload()
        {
        }
    }
}
