using System.Collections.Generic;
using UnityEngine;

namespace Game.General.Scripts.Player.Base
{
    public class BaseAnimationLogic : MonoBehaviour
    {
        protected IList<ICommand> Commands { get; } = new List<ICommand>();

        public virtual Animator Animator { get; set; }

        protected int CustomAnimatorDrawer(int value, GUIContent label)
        {
#if !UNITY_EDITOR
            return 0;
#else
            if (!this.TryDrawSelectableComponent(label, out int mode))
            {
                return 0;
            }

            if (this.TryDrawMinus())
            {
                value--;

                value = Mathf.Clamp(value, PlayerDebugger.MinAnimLayer, PlayerDebugger.MaxAnimLayer);
            }

            if (this.TryDrawPlus())
            {
                value++;

                value = Mathf.Clamp(value, PlayerDebugger.MinAnimLayer, PlayerDebugger.MaxAnimLayer);
            }

            return value;
#endif
        }

        protected virtual void Update()
        {
            for (var i = 0; i < Commands.Count; i++)
            {
                Commands[i].Execute();
            }
        }

        protected interface ICommand
        {
            public void Execute();
        }
    }
}
