using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
    /// <summary>
    /// Contains common UI utility methods.
    /// </summary>
    public static class UIUtility
    {
        /// <summary>
        /// Defines several offsets one can use for UI placement.
        /// </summary>
        public enum UIOffsetType
        {
            Center,
            Top,
            Bottom,
            Left,
            Right,
            TopLeft,
            TopRight,
            BottomLeft,
            BottomRight
        }

        /// <summary>
        /// A struct that gives information on where to offset a UI component from its origin position, for: px, py, pivot, size
        /// </summary>
        [System.Serializable]
        public struct PositionSettings {
            /// <summary>
            /// What type of offset is this tooltip using.
            /// </summary>
            public UIOffsetType OffsetType;
            /// <summary>
            /// What is the pivot of this tooltip.
            /// </summary>
            public Vector2 Pivot;
            /// <summary>
            /// A user set offset to fit it right.
            /// </summary>
            public Vector2 Offset;
        }

        /// <summary>
        /// Position constants for general UI anchors and pivots
        /// </summary>
        public static class GeneralUIPivot
        {
            public static readonly Vector2 CENTER = new Vector2(0.5f, 0.5f);
            public static readonly Vector2 CENTER_LEFT = new Vector2(0f, 0.5f);
            public static readonly Vector2 CENTER_RIGHT = new Vector2(1f, 0.5f);
            public static readonly Vector2 TOP_CENTER = new Vector2(0.5f, 1f);
            public static readonly Vector2 TOP_LEFT = new Vector2(0f, 1f);
            public static readonly Vector2 TOP_RIGHT = new Vector2(1f, 1f);
            public static readonly Vector2 BOTTOM_CENTER = new Vector2(0.5f, 0f);
            public static readonly Vector2 BOTTOM_LEFT = new Vector2(0f, 0f);
            public static readonly Vector2 BOTTOM_RIGHT = new Vector2(1f, 0f);
        }

        /// <summary>
        /// Retrieves the CURRENT main camera of the game.
        /// </summary>
        public static Camera MainCamera { 
            get {
                // With a Cinemachine brain present, its output camera is used, which may differ
                // from the camera tagged main.
                if(Cinemachine.CinemachineCore.Instance.BrainCount > 0) {
                    return Cinemachine.CinemachineCore.Instance.GetActiveBrain(0).OutputCamera;
                }

                // Can be null when neither a brain nor a camera tagged main exists.
                return Camera.main;
            } 
        }
        
        /// <summary>
        /// Sets the anchor of a rect transform to the vector corresponding for <paramref name="offsetType"/>
        /// </summary>
        /// <param name="rectTransform"></param>
        /// <param name="offsetType"></param>
        public static void SetAnchor(this RectTransform rectTransform, UIOffsetType offsetType)
        {
            switch (offsetType)
            {
                // Values outside the enum leave the anchors unchanged.
                default:
                    return;
                case UIOffsetType.Center:
                    // Min and max are set equal, so the rect keeps its size rather than
                    // stretching.
                    rectTransform.anchorMax = rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
                    return;
                case UIOffsetType.Top:
                    rectTransform.anchorMax = rectTransform.anchorMin = new Vector2(0.5f, 1f);
                    return;
                case UIOffsetType.Bottom:
                    rectTransform.anchorMax = rectTransform.anchorMin = new Vector2(0.5f, 0f);
                    return;
                case UIOffsetType.Left:
                    rectTransform.anchorMax = rectTransform.anchorMin = new Vector2(0f, 0.5f);
                    return;
                case UIOffsetType.Right:
                    rectTransform.anchorMax = rectTransform.anchorMin = new Vector2(1f, 0.5f);
                    return;
                case UIOffsetType.TopLeft:
                    rectTransform.anchorMax = rectTransform.anchorMin = new Vector2(0f, 1f);
                    return;
                case UIOffsetType.TopRight:
                    rectTransform.anchorMax = rectTransform.anchorMin = new Vector2(1f, 1f);
                    return;
                case UIOffsetType.BottomLeft:
                    rectTransform.anchorMax = rectTransform.anchorMin = new Vector2(0f, 0f);
                    return;
                case UIOffsetType.BottomRight:
                    rectTransform.anchorMax = rectTransform.anchorMin = new Vector2(1f, 0f);
                    return;
            }
        }

        public static Vector2 GetPivot(UIOffsetType offsetType) {
            switch (offsetType) {
                case UIOffsetType.Center:
                    return new Vector2(0.5f, 0.5f);
                case UIOffsetType.Top:
                    return new Vector2(0.5f, 1f);
                case UIOffsetType.Bottom:
                    return new Vector2(0.5f, 0f);
                case UIOffsetType.Left:
                    return new Vector2(0f, 0.5f);
                case UIOffsetType.Right:
                    return new Vector2(1f, 0.5f);
                case UIOffsetType.TopLeft:
                    return new Vector2(0f, 1f);
                case UIOffsetType.TopRight:
                    return new Vector2(1f, 1f);
                case UIOffsetType.BottomLeft:
                    return new Vector2(0f, 0f);
                case UIOffsetType.BottomRight:
                    return new Vector2(1f, 0f);
                default:
                    // Values outside the enum map to bottom left.
                    return new Vector2(0, 0);
            }
        }

        /// <summary>
        /// Sets the pivot of a rect transform to the vector corresponding for <paramref name="offsetType"/>
        /// </summary>
        /// <param name="rectTransform"></param>
        /// <param name="offsetType"></param>
        public static void SetPivot(this RectTransform rectTransform, UIOffsetType offsetType)
        {
            rectTransform.pivot = GetPivot(offsetType);
        }

        /// <summary>
        /// Inverts an offset type. BottomRight becomes TopLeft, etc.
        /// </summary>
        /// <param name="offsetType"></param>
        /// <returns></returns>
        public static UIOffsetType Invert(this UIOffsetType offsetType)
        {
            switch (offsetType)
            {
                case UIOffsetType.Center:
                    return UIOffsetType.Center;
                case UIOffsetType.Top:
                    return UIOffsetType.Bottom;
                case UIOffsetType.Bottom:
                    return UIOffsetType.Top;
                case UIOffsetType.Left:
                    return UIOffsetType.Right;
                case UIOffsetType.Right:
                    return UIOffsetType.Left;
                case UIOffsetType.TopLeft:
                    return UIOffsetType.BottomRight;
                case UIOffsetType.TopRight:
                    return UIOffsetType.BottomLeft;
                case UIOffsetType.BottomLeft:
                    return UIOffsetType.TopRight;
                case UIOffsetType.BottomRight:
                    return UIOffsetType.TopLeft;
            }

            // Reached only for values outside the enum, which are returned unchanged.
            return offsetType;
        }

        /// <summary>
        /// Angle in degrees, counterclockwise from Top: Left is 90, Bottom is 180, Right is 270.
        /// Center shares 0 with Top.
        /// </summary>
        public static float OffsetToAngle(UIOffsetType offsetType)
        {
            switch(offsetType)
            {
                case UIOffsetType.Center:
                    return 0;
                case UIOffsetType.Top:
                    return 0;
                case UIOffsetType.TopLeft:
                    return 45;
                case UIOffsetType.Left:
                    return 90;
                case UIOffsetType.BottomLeft:
                    return 135;
                case UIOffsetType.Bottom:
                    return 180;
                case UIOffsetType.Right:
                    return 270;
                case UIOffsetType.BottomRight:
                    return 225;
                case UIOffsetType.TopRight:
                    return 315;
            }

            return 0;
        }

        /// <summary>
        /// Offsets a rect to a SPECIFIC POINT IN the rect.
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="offsetType"></param>
        /// <returns></returns>
        public static Vector2 OffsetToPointInRect(Rect rect, UIOffsetType offsetType)
        {
            // Rect is in the transform's local space, so points are relative to its pivot, not its
            // corner.
            switch (offsetType)
            {
                case UIOffsetType.Center:
                    return rect.center;
                case UIOffsetType.Top:
                    return new Vector2(rect.center.x, rect.yMax);
                case UIOffsetType.Bottom:
                    return new Vector2(rect.center.x, rect.yMin);
                case UIOffsetType.Left:
                    return new Vector2(rect.xMin, rect.center.y);
                case UIOffsetType.Right:
                    return new Vector2(rect.xMax, rect.center.y);
                case UIOffsetType.TopLeft:
                    return new Vector2(rect.xMin, rect.yMax);
                case UIOffsetType.TopRight:
                    return rect.max;
                case UIOffsetType.BottomLeft:
                    return rect.min;
                case UIOffsetType.BottomRight:
                    return new Vector2(rect.xMax, rect.yMin);
                default:
                    return rect.center;
            }
        }

        /// <summary>
        /// Offset is normalised, with 0 at the rect min and 1 at the max; for a 200 by 100 rect at
        /// (0,0), offset (0.5, 1) gives (100, 100).
        /// </summary>
        public static Vector2 OffsetToPointInRect(Rect rect, Vector2 offset) {
            var point = rect.min;
            point.x += (offset.x * rect.width);
            point.y += (offset.y * rect.height);
            return point;
        }

        /// <summary>
        /// Priorly used to retrieve the direction for tooltips to move to.
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="offsetType"></param>
        /// <returns></returns>
        public static Vector3 RectOffsetToWorld(this RectTransform rect, UIOffsetType offsetType)
        {
            var offset = OffsetToPointInRect(rect.rect, offsetType);
            // Converts the local point to world space including rotation and scale.
            return rect.TransformPoint(offset);
        }

        /// <summary>
        /// Gets the world coordinates of where a transform is offset.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="offsetType"></param>
        /// <returns></returns>
        public static Vector3 GetOffsetPostion(this RectTransform target, UIOffsetType offsetType)
        {
            // Works from sizeDelta, which equals the real size only when anchors coincide;
            // stretched rects give wrong offsets.
            var reference = target.position;
            var size = target.sizeDelta;
            var pivot = target.pivot;
            // Moves from pivot to centre: with pivot (0,0) and size (200,100), the centre lies 100
            // right and 50 up.
            var offsetWithinPivot = (Vector2.one * 0.5f) - pivot;
            offsetWithinPivot.x *= size.x;
            offsetWithinPivot.y *= size.y;

            // Size is added to the world position without applying scale, so the result is only
            // exact for unscaled rects.
            reference += (Vector3)offsetWithinPivot;

            // Center and values outside the enum return the centre itself.
            switch (offsetType)
            {
                case UIOffsetType.Top:
                    reference.y += (size.y * 0.5f);
                    break;
                case UIOffsetType.Bottom:
                    reference.y -= (size.y * 0.5f);
                    break;
                case UIOffsetType.Left:
                    reference.x -= (size.x * 0.5f);
                    break;
                case UIOffsetType.Right:
                    reference.x += (size.x * 0.5f);
                    break;
                case UIOffsetType.TopLeft:
                    reference.y += (size.y * 0.5f);
                    reference.x -= (size.x * 0.5f);
                    break;
                case UIOffsetType.TopRight:
                    reference.y += (size.y * 0.5f);
                    reference.x += (size.x * 0.5f);
                    break;
                case UIOffsetType.BottomLeft:
                    reference.y -= (size.y * 0.5f);
                    reference.x -= (size.x * 0.5f);
                    break;
                case UIOffsetType.BottomRight:
                    reference.y -= (size.y * 0.5f);
                    reference.x += (size.x * 0.5f);
                    break;
            }

            return reference;
        }

        /// <summary>
        /// Gets the SCREEN position of where this UI is offset.
        /// </summary>
        /// <param name="target">The UI to target.</param>
        /// <param name="offset">The offset type to target.</param>
        /// <returns>On success, The screen space position of the offset UI.</returns>
        public static Vector2 GetScreenOffset(this RectTransform target, UIOffsetType offset) {
            // Needs UIManager to have a UI camera for camera and world canvases.
            return RectTransformUtility.WorldToScreenPoint(UIManager.Instance.UICamera, target.RectOffsetToWorld(offset));
        }

        /// <summary>
        /// Gets the screen position of this UI and its size.
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public static Rect ToScreenRect(this RectTransform target) {
            var bl = GetScreenOffset(target, UIOffsetType.BottomLeft);
            var tr = GetScreenOffset(target, UIOffsetType.TopRight);
            // Built from two screen corners; a rotated element gives only its bottom-left to
            // top-right span.
            return new Rect(bl, (tr - bl));
        }

        public static Vector3 GetLocalOffsetPostion(this RectTransform target, Vector2 offset)
        {
            // The result is local to the target, measured from its pivot.
            var reference = Vector3.zero;
            var localRect = target.rect;
            var size = localRect.size;
            var pivot = target.pivot;
            var offsetWithinPivot = (Vector2.one * 0.5f) - pivot;
            offsetWithinPivot.x *= size.x;
            offsetWithinPivot.y *= size.y;

            reference += (Vector3)offsetWithinPivot;

            // With pivot (0.5,0.5), size (200,100) and offset (1,1), this step adds (100,50),
            // giving the top right corner.
            var localOffset = offset - (Vector2.one * 0.5f);

            reference.x += (localOffset.x * size.x);
            reference.y += (localOffset.y * size.y);

            return reference;
        }

        /// <summary>
        /// Sets a canvas RectTransform to fill its parent.
        /// </summary>
        /// <param name="rectTransform">The RectTransform to set.</param>
        public static void StretchToFillParent(this RectTransform rectTransform) {
            // Zero sizeDelta with full anchors makes the rect exactly the parent's size; offsets
            // elsewhere are not reset.
            rectTransform.sizeDelta = Vector2.zero;
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.one;
        }

        /// <summary>
        /// Converts a size in canvas space to screen space.
        /// </summary>
        /// <param name="size">The size in canvas space.</param>
        /// <returns>The size in screen space.</returns>
        public static Vector2 CanvasToScreenSize(Vector2 size) {
            // Ratio of pixels to canvas units; a canvas of 1920 wide on a 960 pixel screen halves
            // widths.
            Vector2 screenSize = ((RectTransform)UIManager.Instance.RootCanvas.transform).rect.size;
            return new Vector2(size.x * (Screen.width / screenSize.x), size.y * (Screen.height / screenSize.y));
        }

        /// <summary>
        /// Transforms an world point to canvas space for UI element placement.
        /// </summary>
        /// <param name="camera"></param>
        /// <param name="worldPoint"></param>
        /// <returns></returns>
        public static Vector3 ToUISpace(Camera camera, Vector3 worldPoint)
        {
            var point = RectTransformUtility.WorldToScreenPoint(camera, worldPoint);
            // Z comes from the root canvas plane, not from the depth of the world point.
            return ScreenToWorld(point);
        }

        /// <summary>
        /// Transforms an world point to canvas space for UI element placement.
        /// </summary>
        /// <param name="worldPoint"></param>
        /// <returns></returns>
        public static Vector3 ToUISpace(Vector3 worldPoint)
        {
            var c = MainCamera;
            if(c != null)
            {               
                return ToUISpace(c, worldPoint);
            }

            // Thrown instead of returning a point when no camera exists.
            throw new System.Exception("Could not find game camera.");
        }
        
        public static Vector3 ScreenToWorld(Vector2 screenPoint) {
            var canvas = UIManager.Instance.RootCanvas;

            switch (canvas.renderMode)
            {
                case RenderMode.ScreenSpaceOverlay:
                    // Overlay canvases use screen pixels as world coordinates.
                    return screenPoint;
                case RenderMode.ScreenSpaceCamera:
                case RenderMode.WorldSpace:
                    // The conversion result is ignored, so a miss returns a zero vector.
                    RectTransformUtility.ScreenPointToWorldPointInRectangle((RectTransform)canvas.transform, screenPoint, UIManager.Instance.UICamera,out Vector3 worldPoint);
                    return worldPoint;
            }

            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Sets the UI Element position of an UI element to <paramref name="worldTargetPosition"/>, adapted for UI space.
        /// </summary>
        /// <param name="targetUITransform"></param>
        /// <param name="currentCamera"></param>
        /// <param name="worldTargetPosition"></param>
        public static void SetUIElementPositionByWorldObject(RectTransform targetUITransform, Camera currentCamera, Vector3 worldTargetPosition)
        {
            // CANNOT USE ANCHORED POSITIONS, THEY DO NOT WORK WITH SCALED CANVASES!
            targetUITransform.position = ToUISpace(currentCamera, worldTargetPosition);

            // -- So basically, this actually makes the UI element appear closer to the object!
            var localPosition = targetUITransform.localPosition;
            // Flattens the element onto its parent plane so depth from the conversion does not
            // push it off the canvas.
            localPosition.z = 0;
            targetUITransform.localPosition = localPosition;
        }

        public static void SetUIElementPositionByWorldObject(RectTransform targetUITransform, Vector3 worldTargetPosition)
        {
            // CANNOT USE ANCHORED POSITIONS, THEY DO NOT WORK WITH SCALED CANVASES!
            targetUITransform.position = ToUISpace(worldTargetPosition);

            // -- So basically, this actually makes the UI element appear closer to the object!
            var localPosition = targetUITransform.localPosition;
            // Same flattening as the camera overload.
            localPosition.z = 0;
            targetUITransform.localPosition = localPosition;
        }

        public static void SetUIElementPosition(RectTransform targetUITransform, Vector2 screenTargetPosition)
        {
            // Allows us to declare a screen-space position and convert it to a UI-position
            targetUITransform.position = ScreenToWorld(screenTargetPosition);

            var localPosition = targetUITransform.localPosition;
            localPosition.z = 0;
            targetUITransform.localPosition = localPosition;
        }

        public static void SetUIElementPosition(RectTransform targetUITransform, UIOffsetType tooltipOffset, Vector2 tooltipPivot, RectTransform uiTarget, Vector2 extraPositionOffset)
        {
            targetUITransform.pivot = tooltipPivot;

            var position = uiTarget.RectOffsetToWorld(tooltipOffset);

            switch (UIManager.Instance.RootCanvas.renderMode)
            {
                case RenderMode.ScreenSpaceOverlay:
                    // In overlay mode world space already equals screen space, so the offset is in
                    // pixels.
                    position += (Vector3)extraPositionOffset;
                    break;
                case RenderMode.ScreenSpaceCamera:
                case RenderMode.WorldSpace:
                    // Other modes are turned into screen pixels first, so the extra offset is
                    // always in pixels.
                    position = RectTransformUtility.WorldToScreenPoint(UIManager.Instance.UICamera, position);
                    position += (Vector3)extraPositionOffset;
                    break;
            }

            SetUIElementPosition(targetUITransform, position);
        }

        public static void SetUIElementPosition(RectTransform targetUITransform, RectTransform uiTarget, PositionSettings position) {
            SetUIElementPosition(targetUITransform, position.OffsetType, position.Pivot, uiTarget, position.Offset);
        }

        /// <summary>
        /// Extension method to determine if one Rect contains another one.
        /// </summary>
        /// <param name="self"></param>
        /// <param name="other"></param>
        /// <returns></returns>
        public static bool Contains(this Rect self, Rect other)
        {
            // Checks only two corners; fine for axis-aligned rects, and the max edge counts as
            // outside.
            return self.Contains(other.min) && self.Contains(other.max);
        }

        /// <summary>
        /// Short hand method to copy over the positional members of another <see cref="RectTransform"/> to this one.
        /// </summary>
        /// <param name="self"></param>
        /// <param name="other"></param>
        public static void ApplyOtherRectTransformData(this RectTransform self, RectTransform other)
        {
            self.anchorMin = other.anchorMin;
            self.anchorMax = other.anchorMax;
            // Anchors are copied before position and size because those values depend on them.
            self.anchoredPosition = other.anchoredPosition;
            self.sizeDelta = other.sizeDelta;
        }
    }
}
