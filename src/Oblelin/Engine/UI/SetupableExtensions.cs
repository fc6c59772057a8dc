/*
 * Pushes data into, or clears, components on a GameObject and optionally its children that
 * implement the matching setup or clear interfaces. The central ISetup gathers plain and animated
 * setupables, drops those in the excluding list, runs plain ones directly and animated ones
 * against one fresh animation process, then hands the data to any SetupDispatcher and can bind a
 * TooltipElement to set up its object later with the same data. It returns that process's Wait, so
 * awaiting the Task waits for the animated setups. Shorter ISetup and ISetupChildren overloads
 * supply a SetupParameter preset, CloseDispatch or Broadcast, and delegate to it; the
 * ISetupTooltip helpers only register a binder, so nothing is set up until the binder runs.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
    public static class SetupableExtensions
    {
        /// <summary>
        /// Clears at once with no animation process.
        /// </summary>
        public static void IClear(this Component component) => component.IClear(true, AnimationFactory.None);

        /// <summary>
        /// Passes the same process and instant flag to each clearable in array order.
        /// </summary>
        public static void Clear<TData>(this IClearable<TData>[] clearables,IAnimationProcess process, bool instant)
        {
            for (int i = 0, cLength = clearables.Length; i < cLength; i++)
            {
                clearables[i].Clear(instant, process);
            }
        }

        public static void IClear(this Component component, bool instant, IAnimationProcess process)
        {
            var clear = ComponentCache<IClearable>.GetComponents(component.gameObject);
            for (int i = 0, cLength = clear.Count; i < cLength; i++)
            {
                clear[i].Clear(instant, process);
            }
        }

        public static Task IClearData<TData>(this Component component, bool broadcast, bool instant = true)
            => IClearData<TData>(component.gameObject, broadcast, instant);

        public static Task IClearData<TData>(this GameObject gameObject, bool broadcast, bool instant)
        {
            // broadcast widens the search to children through the component cache.
            var data = broadcast ? ComponentCache<IClearable<TData>>.GetComponentsInChildren(gameObject) : ComponentCache<IClearable<TData>>.GetComponents(gameObject);

            int length = data.Count;
            // All clears share one process; the returned Task is its Wait.
            var process = AnimationFactory.Create();
            for (int i = 0; i < length; i++)
            {
                data[i].Clear(instant, process);
            }

            return process.Wait();
        }

        public static Task ISetup<TData>(this GameObject gameObject, TData data)
            => ISetup(gameObject, data, SetupParameter.CloseDispatch(false, true), Array.Empty<IGenericSetupable>());

        public static Task ISetup<TData>(this Component component, TData data)
            => ISetup(component, data, SetupParameter.CloseDispatch(false, true), Array.Empty<IGenericSetupable>());

        /// <summary>
        /// Each call builds its own exclusion set, so a setup that runs ISetup or ISetupChildren
        /// inside it cannot disturb the set of the call around it.
        /// </summary>
        public static Task ISetup<TData>(this GameObject gameObject, TData data,  SetupParameter parameter,params  IGenericSetupable[] excluding)
        {
            // With IncludeChildren, Unity's GetComponentsInChildren also searches this object
            // itself, and IncludeInactive decides whether inactive children count.
            var components = parameter.IncludeChildren ? gameObject.GetComponentsInChildren<ISetupable<TData>>(parameter.IncludeInactive) : gameObject.GetComponents<ISetupable<TData>>();
            var asyncComponents = parameter.IncludeChildren ? gameObject.GetComponentsInChildren<IAnimatedSetupable<TData>>(parameter.IncludeInactive) : gameObject.GetComponents<IAnimatedSetupable<TData>>();

            var excludingCache = new HashSet<IGenericSetupable>();


            // A null excluding array, possible when null is passed for the params argument,
            // excludes nothing.
            if (excluding != null)
                for (int i = 0; i < excluding.Length; i++)
                {
                    excludingCache.Add(excluding[i]);
                }

            // ThrowIfNone only logs an error here; setup still proceeds with nothing to do.
            if (components.Length == 0 && asyncComponents.Length == 0 && parameter.ThrowIfNone)
            {
                Debug.LogError($"No setup element for type {typeof(TData)} was found on {gameObject.name}", gameObject);
            }

            foreach (var c in components)
            {
                // A component implementing both interfaces is in both arrays; it is skipped here
                // so it is set up once, through the animated loop.
                if (!excludingCache.Contains(c) && c is not IAnimatedSetupable<TData>)
                    c.Setup(data);
            }

            // Created after the plain setups run, so the returned Task covers only animated ones.
            var asyncProcess = AnimationFactory.Create();
            for (int i = 0; i < asyncComponents.Length; i++)
            {
                var c = asyncComponents[i];
                if (!excludingCache.Contains(c))
                    c.Setup(data, asyncProcess, parameter.Instant, parameter.CancellationToken);
            }

            // The dispatcher gets the same child, inactive and none-found flags but not the
            // excluding list.
            if (gameObject.TryGetComponent(out SetupDispatcher setupDispatcher))
            {
                setupDispatcher.Setup(data, parameter.IncludeChildren, parameter.IncludeInactive, parameter.ThrowIfNone);
            }

            if (parameter.SetupTooltip && gameObject.TryGetComponent(out TooltipElement tooltipElement))
            {
                // The binder sets up the tooltip object and its children with the same data,
                // keeping only the Instant flag from parameter.
                tooltipElement.SetBinder((go) => ISetupChildren(go, data, parameter.Instant).UnityDebugCatch());
            }

            return asyncProcess.Wait();
        }

        public static void ISetupTooltip<TComponent, TData>(this TComponent component, TData data)
            where TComponent : Component
        { component.gameObject.ISetupTooltip(data); }

        public static void ISetupTooltip<TData>(this GameObject gameObject, TData data)
        { gameObject.ISetupTooltip(data, SetupParameter.CloseDispatch(true, false)); }

        public static void ISetupTooltip<TData>(this GameObject gameObject, TData data, SetupParameter setupParameter)
        {
            // Only stores a binder capturing data and parameter; the setup runs on whatever object
            // the binder is later called with.
            gameObject.GetComponent<TooltipElement>().SetBinder(go => go.ISetup(data, setupParameter));
        }

        public static void ISetupTooltip<TComponent, TData>(this TComponent component,UIWidget prefab, TData data)
            where TComponent : Component
        { component.gameObject.ISetupTooltip(prefab, data); }

        public static void ISetupTooltip<TData>(this GameObject gameObject, UIWidget prefab, TData data)
        { gameObject.ISetupTooltip(prefab, data, SetupParameter.CloseDispatch(true,false)); }

        public static void ISetupTooltip<TData>(this GameObject gameObject,UIWidget prefab, TData data, SetupParameter setupParameter)
        {
            var tooltip =gameObject.GetComponent<TooltipElement>();
            tooltip.SetPrefab(prefab);
            tooltip.SetBinder(go => go.ISetup(data, setupParameter));
        }

        public static Task ISetup<TData>(this Component component, TData data, SetupParameter parameter, params IGenericSetupable[] excluding)
        => component.gameObject.ISetup(data, parameter, excluding);

        public static Task ISetupChildren<TData>(this GameObject gameObject, TData data, bool instant = true, params IGenericSetupable[] excluding)
        => gameObject.ISetup(data, SetupParameter.Broadcast(instant), excluding);

        public static Task ISetupChildren<TData>(this Component component, TData data, bool instant = true, params IGenericSetupable[] excluding)
        => component.ISetup(data, SetupParameter.Broadcast(instant), excluding);

        public static void Setup<TData>(this ISetupable<TData>[] views, TData data)
        {
            for (int i = 0, vLength = views.Length; i < vLength; i++)
            {
                views[i].Setup(data);
            }
        }

        public static void Setup<TData>(this ISetupable<TData>[] views, TData data, IAnimationProcess process,bool instant, CancellationToken cancellationToken)
        {
            for (int i = 0, vLength = views.Length; i < vLength; i++)
            {
                var view = views[i];
                // Animated views share the caller's process and token; plain views get only the
                // data.
                if (view is IAnimatedSetupable<TData> asyncView) asyncView.Setup(data, process, instant, cancellationToken);
                else view.Setup(data);
            }
        }

        public static void Refresh<TData>(this DataReceiver<TData>[] views, IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            for (int i = 0, vLength = views.Length; i < vLength; i++)
            {
                // Re-applies each view's current Data: ViewUI views through the animated path,
                // other receivers synchronously.
                if (views[i] is ViewUI<TData> viewUi) viewUi.Setup(viewUi.Data, process, instant, cancellationToken);
                else views[i].Setup(views[i].Data);
            }
        }
    }
}
