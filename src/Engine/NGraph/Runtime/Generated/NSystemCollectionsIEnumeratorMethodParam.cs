/*
 * Evaluates an IEnumerator by calling ExecuteAction or ExecuteUpdateAction on a trap Trigger. It
 * uses the same type-then-method lookup and property-instance choice as the bool method table.
 */
using System.Collections.Generic;

namespace Engine.NGraph.Runtime.Generated
{
    public class NSystemCollectionsIEnumeratorMethodParam : NMethodGeneratedParam<System.Collections.IEnumerator>
    {
        /// <summary>
        /// Only one type key exists here. MethodData.Index 2282534780910926255 selects
        /// ExecuteAction and -3291314236769161819 selects ExecuteUpdateAction, and each entry casts
        /// Params to its matching Trigger settings class.
        /// </summary>
        private readonly Dictionary<long, Dictionary<long, System.Func<NProcessor, Parameters, System.Collections.IEnumerator>>> m_funcMap = new Dictionary<long, Dictionary<long, System.Func<NProcessor, Parameters, System.Collections.IEnumerator>>>
        {
            {9169613934275635322, new Dictionary<long, System.Func<NProcessor, Parameters, System.Collections.IEnumerator>>
                {
                    {2282534780910926255, (p, pr) => {var w = (GameCombatScriptsWeapons_NewDamageSourcesTrapTrigger_SystemCollectionsIEnumerator_ExecuteAction_) pr; if (w.UsePropertyInstance) { return w.PropertyInstance.GetValue(p).ExecuteAction(); } else { return NTarget.Get<Game.Combat.Scripts.Weapons_New.DamageSources.Trap.Trigger>(p).ExecuteAction(); }}},
                    {-3291314236769161819, (p, pr) => {var w = (GameCombatScriptsWeapons_NewDamageSourcesTrapTrigger_SystemCollectionsIEnumerator_ExecuteUpdateAction_) pr; if (w.UsePropertyInstance) { return w.PropertyInstance.GetValue(p).ExecuteUpdateAction(); } else { return NTarget.Get<Game.Combat.Scripts.Weapons_New.DamageSources.Trap.Trigger>(p).ExecuteUpdateAction(); }}},
                }
            },
        };

        public override System.Collections.IEnumerator GetValue(NProcessor processor)
        {
            // Returns the enumerator produced by the Trigger method without advancing it. An
            // unknown index throws KeyNotFoundException.
            return m_funcMap[TypeData.Index][MethodData.Index](processor, Params);
        }
    }
}
