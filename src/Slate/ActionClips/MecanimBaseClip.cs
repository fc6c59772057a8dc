/*
 * Base for Mecanim clips on an Animator actor, valid only when a controller is assigned, with a
 * check for a named parameter.
 */
using System.Linq;
using UnityEngine;

namespace Slate.ActionClips {

    [AttachableAttribute(typeof(MecanimTrack))]
    public abstract class MecanimBaseClip : ActorActionClip<Animator> {

        public override bool isValid {
            get { return actor != null && actor.runtimeAnimatorController != null; }
        }

        protected bool HasParameter(string name) {
            if ( actor == null ) {
                return false;
            }

            // Before the animator is initialized the parameter cannot be checked, so the name is
            // taken as present.
            if ( !actor.isInitialized ) {
                return true;
            }

            if ( actor.runtimeAnimatorController != null ) {
                // A zero-length layer-0 state triggers a deactivate and reactivate, which restores
                // the original active flag before the parameters are read.
                if ( actor.GetCurrentAnimatorStateInfo(0).length == 0f ) {
                    var active = actor.gameObject.activeSelf;
                    actor.gameObject.SetActive(false);
                    actor.gameObject.SetActive(active);
                }
            }

            var parameters = actor.parameters;
            return parameters != null && parameters.FirstOrDefault(p => p.name == name) != null;
        }
    }
}
