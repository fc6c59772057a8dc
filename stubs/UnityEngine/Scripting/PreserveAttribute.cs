// Stand-in for UnityEngine.Scripting.PreserveAttribute: a marker with no behaviour here.
using System;

namespace UnityEngine.Scripting
{
    public class PreserveAttribute : Attribute
    {
    }
}
