/*
 * Serves as the common abstract base for views of a job slot reference and adds nothing to ViewUI.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Character;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public abstract class JobSlotView : ViewUI<JobSlotReference>
    {
    }
}
