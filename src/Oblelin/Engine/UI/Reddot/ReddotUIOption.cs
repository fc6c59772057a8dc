/*
 * Serialized settings for placing and driving a Reddot widget relative to a target RectTransform.
 * The dot's offset is authored in local units as ExtraPositionOffset. When
 * UseNormalizedOffsetRuntime is set, the offset is also stored as a fraction of the target's size,
 * and GetUpdatedOption rescales it to the target's current size. DrawReddotGizmo uses the same
 * placement to outline the dot in the editor.
 */
using UnityEngine;

namespace Oblelin.Engine.UI.Reddot
{
    [System.Serializable]
    public struct ReddotUIOption : ISerializationCallbackReceiver
    {
        [Tooltip("if the dispatcher is on the target rect transform, you can leave it empty")]
        public RectTransform PositionTarget;
        [Tooltip("if the dispatcher is on the target rect transform, you can leave it empty")]
        public UIEventDispatcher TargetEventDispatcher;
        
        public ReddotInteractType ReddotType;
        [Tooltip("only works for Hover and Wait type reddot")]
        public float ReddotDuration;
        public ReddotUI DotPrefab;
        [Header("dot position")]
        public Vector2 DotPivot;
        public UIUtility.UIOffsetType PostionOffsetType;
        public Vector2 ExtraPositionOffset;
        public bool UseNormalizedOffsetRuntime;
        [SerializeField] private Vector2 NormalizedOffset;
        [Header("preview")]
        public Vector2 EditorDotPreviewSize;

        /// <summary>
        /// Returns an adjusted copy. With a normalized offset of (0.5, -2) on a 200 by 100 target,
        /// clamping gives (0.5, -1) and scaling gives an ExtraPositionOffset of (100, -100).
        /// </summary>
        public static ReddotUIOption GetUpdatedOption(ReddotUIOption reddotOption)
        {
            var rectTransfrom = reddotOption.PositionTarget;
            if (rectTransfrom == null)
            {
                return reddotOption;
            }
            
            var resultOption = reddotOption;
            var targetSize = new Vector2(rectTransfrom.rect.width, rectTransfrom.rect.height);
            
            if (resultOption.UseNormalizedOffsetRuntime)
            {
                var offset = resultOption.NormalizedOffset;
                offset.x = Mathf.Clamp(offset.x, -1f, 1f);
                offset.y = Mathf.Clamp(offset.y, -1f, 1f);

                offset.x *= targetSize.x;
                offset.y *= targetSize.y;

                resultOption.ExtraPositionOffset = offset;
            }
            
            return resultOption;
        }
        
        public void OnAfterDeserialize()
        {
        }

        /// <summary>
        /// Before Unity saves the struct, stores the local offset as a fraction of the target's
        /// current size. An offset of (50, 20) on a 200 by 100 target is saved as (0.25, 0.2).
        /// </summary>
        public void OnBeforeSerialize()
        {
            if (PositionTarget == null)
            {
                return;
            }
            var targetSize = new Vector2(PositionTarget.rect.width, PositionTarget.rect.height);
            
            if (UseNormalizedOffsetRuntime)
            {
                NormalizedOffset.x = ExtraPositionOffset.x / targetSize.x;
                NormalizedOffset.y = ExtraPositionOffset.y / targetSize.y;
            }
        }

        public static void DrawReddotGizmo(ReddotUIOption reddotOption)
        {
            var rectTransfrom = reddotOption.PositionTarget;
            if (rectTransfrom == null)
            {
                return;
            }
            
            reddotOption = GetUpdatedOption(reddotOption);

            // Starts from the rect point chosen by the offset type, then adds the extra offset.
            var offset = UIUtility.OffsetToPointInRect(rectTransfrom.rect, reddotOption.PostionOffsetType);;
            offset += reddotOption.ExtraPositionOffset;

            var previewSize = reddotOption.EditorDotPreviewSize;
            // The pivot places the preview box around that point. At (100, 50) with pivot (0.5,
            // 0.5) and size (20, 20), the box spans (90, 40) to (110, 60).
            var reddotRect = new Rect(offset.x - reddotOption.DotPivot.x * previewSize.x, 
                offset.y - reddotOption.DotPivot.y * previewSize.y, 
                previewSize.x,
                previewSize.y);

            // The corners are in the target's local space, and they are converted because the
            // gizmo lines are drawn in world space.
            var worldPoints = new Vector3[]
            {
                rectTransfrom.TransformPoint(new Vector3(reddotRect.xMin, reddotRect.yMin)),
                rectTransfrom.TransformPoint(new Vector3(reddotRect.xMax, reddotRect.yMin)),
                rectTransfrom.TransformPoint(new Vector3(reddotRect.xMax, reddotRect.yMax)),
                rectTransfrom.TransformPoint(new Vector3(reddotRect.xMin, reddotRect.yMax))
            };

            // Draws the outline and both diagonals in red, then restores the previous Gizmos color
            // so later gizmos are unaffected.
            var oldColor = Gizmos.color;
            Gizmos.color = Color.red;
            Gizmos.DrawLine(worldPoints[0], worldPoints[1]);
            Gizmos.DrawLine(worldPoints[1], worldPoints[2]);
            Gizmos.DrawLine(worldPoints[2], worldPoints[3]);
            Gizmos.DrawLine(worldPoints[3], worldPoints[0]);
            
            Gizmos.DrawLine(worldPoints[0], worldPoints[2]);
            Gizmos.DrawLine(worldPoints[1], worldPoints[3]);
            Gizmos.color = oldColor;
        }
    }

}
