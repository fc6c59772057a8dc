// Stand-in for Wwise's AKRESULT: the result codes of the sound engine calls.
public enum AKRESULT
{
    AK_Success = 1
}
