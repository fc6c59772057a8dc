/*
 * Swaps the material of a UI Graphic on UI events. TextMeshPro text gets its font material
 * replaced; any other Graphic gets its material property set. After each change the mesh is marked
 * dirty so it is rebuilt with the new material.
 */
using System;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
	[Serializable]
	public class MaterialSwapReactorData : ReactorData
	{
		[SerializeField]
		private Material m_mat;

		public Material Mat { get { return m_mat; } }
	}
	[AddComponentMenu("UI/Reactors/Material Swap Reactor")]
	public class GraphicMaterialSwapReactor : UIEventReactor<MaterialSwapReactorData, Graphic>, ISimpleReactor
	{
		public void SetState(UIEventData evtData)
		{
			MaterialSwapReactorData dataForEvent = GetDataForEvent(evtData);
			// The as-cast gives null for a non-text Graphic. Unity's bool conversion then also
			// treats a destroyed text object as absent.
			var textTarget = Target as TMP_Text;
			if (textTarget)
			{
				// TextMeshPro renders with the font's shared material, which is why text does not
				// use Graphic.material.
				textTarget.fontSharedMaterial = dataForEvent.Mat;
			}
			else
			{
				Target.material = dataForEvent.Mat;
			}
			// Marking the vertices dirty makes the canvas rebuild the graphic, so the new material
			// shows without waiting for some other change.
			Target.SetVerticesDirty();
		}

		protected override void Apply(MaterialSwapReactorData data, bool instant, IAnimationProcess process, CancellationToken cancellationToken)
		{
			var textTarget = Target as TMP_Text;
			if (textTarget)
			{
				textTarget.fontSharedMaterial = data.Mat;
			}
			else
			{
				Target.material = data.Mat;
			}
			Target.SetVerticesDirty();
		}
	}
}
