// Stand-in for Slate.MecanimTrack: the track that holds Animator clips; nothing is evaluated.
namespace Slate
{
    public class MecanimTrack
    {
    }
}
