/*
 * Positions and sizes a thin RectTransform bar that links two research elements. It also shows
 * either a researched or a locked child object, depending on the dependent research. Elements that
 * share an x or a y get one rotated bar. Elements offset on both axes get a bar rotated 90 degrees
 * between them, plus two child bars spawned from m_linePrefab, each running from one element's
 * edge to that bar. While enabled, each instance listens on the event bus and switches to the
 * researched look when the dependent research is researched.
 */
namespace Oblelin.Game.UI
{
    using Oblelin.Engine.Events;
    using Oblelin.Engine.GeneralECS.Common;
    using Oblelin.Game.Research;
    using UnityEngine;
    using UnityEngine.UI;

    public class ResearchLineUI : MonoBehaviour
    {
        [SerializeField] private GameObject m_researchedLine;
        [SerializeField] private GameObject m_lockedLine;
        [SerializeField] private ResearchLineUI m_linePrefab;

        /// <summary>
        /// pos only chooses between the single and the elbow layout; the geometry comes from the
        /// elements' anchoredPosition and transform.position.
        /// </summary>
        private (ResearchManipulatorUI element, Vector2 pos) m_dependentElement;
        private (ResearchManipulatorUI element, Vector2 pos) m_researchElement;
        private ResearchSystemGroup m_researchSystem;
        private const float LINE_WIDTH = 3;
        /// <summary>
        /// Edge length of an element; half of it moves line ends from an element's centre to its
        /// border.
        /// </summary>
        private const float ELEMENT_SIZE = 87;

        private void OnEnable()
        {
            // Because the listener exists only while enabled, research finished while this is
            // disabled shows only after SetLine runs again.
            EventBus.AddListener<ResearchConfig>(ResearchEvents.ON_RESEARCH_RESEARCHED, UpdateResearchState);
        }

        private void OnDisable()
        {
            EventBus.RemoveListener<ResearchConfig>(ResearchEvents.ON_RESEARCH_RESEARCHED, UpdateResearchState);
        }

        public void SetLine((ResearchManipulatorUI element, Vector2 pos) dependentElement, (ResearchManipulatorUI element, Vector2 pos) researchElement)
        {
            m_dependentElement = dependentElement;
            m_researchElement = researchElement;
            // An elbow is needed only when both coordinates differ, so (1,2) to (3,4) gives an
            // elbow and (1,2) to (1,4) gives one bar.
            if (m_dependentElement.pos.x != m_researchElement.pos.x && m_dependentElement.pos.y != m_researchElement.pos.y) {
                SetMutipleLines();
            }
            else {
                SetOneLine();
            }
            // Outside play mode the ECS world is not queried and the line shows as locked.
            bool researched = Application.isPlaying ? ECS.GetExistingSystem<ResearchSystemGroup>().IsResearched(m_dependentElement.element.Data.Config) : false;
            m_researchedLine.SetActive(researched);
            m_lockedLine.SetActive(!researched);
        }

        /// <summary>
        /// Overload used for spawned child segments; it sets position and length directly, with no
        /// rotation and no further children.
        /// </summary>
        public void SetLine((ResearchManipulatorUI element, Vector2 pos) dependentElement, Vector2 anchoredPosition, float height)
        {
            m_dependentElement = dependentElement;
            GetComponent<RectTransform>().anchoredPosition = anchoredPosition;
            SetHeight(height);
            bool researched = Application.isPlaying ? ECS.GetExistingSystem<ResearchSystemGroup>().IsResearched(m_dependentElement.element.Data.Config) : false;
            m_researchedLine.SetActive(researched);
            m_lockedLine.SetActive(!researched);
        }

        private void SetMutipleLines()
        {
            // World midpoint of both elements; the 90-degree turn lays the bar's length axis
            // horizontally.
            transform.position = (m_dependentElement.element.transform.position + m_researchElement.element.transform.position) / 2f;
            transform.localEulerAngles = new Vector3(0, 0, 90);

            Vector2 pointA = new Vector2(m_dependentElement.element.GetComponent<RectTransform>().anchoredPosition.x, 0);
            Vector2 pointB = new Vector2(m_researchElement.element.GetComponent<RectTransform>().anchoredPosition.x, 0);
            float distance = Vector2.Distance(pointA, pointB);
            // Length is the horizontal gap plus the current width of this RectTransform, so the
            // bar extends half a width past each element's x.
            SetHeight(distance + GetComponent<RectTransform>().sizeDelta.x);
            // GenerateLine reads this object's anchoredPosition.y, so the position above must
            // already be set.
            GenerateLine();
        }

        private void GenerateLine()
        {
            // First segment runs from the dependent element's bottom edge to the bar's y at the
            // same x. An element at (100,200) with the bar at y 50 gives the points (100,156.5)
            // and (100,50), centre (100,103.25) and length 106.5.
            float pointYReseached = m_dependentElement.element.GetComponent<RectTransform>().anchoredPosition.y - ELEMENT_SIZE / 2;
            float pointXReseached = m_dependentElement.element.GetComponent<RectTransform>().anchoredPosition.x;
            float pointY = GetComponent<RectTransform>().anchoredPosition.y;
            float pointX = m_dependentElement.element.GetComponent<RectTransform>().anchoredPosition.x;
            Vector2 PointA = new Vector2(pointXReseached, pointYReseached);
            Vector2 PointB = new Vector2(pointX, pointY);
            Vector2 pointCenter = (PointA + PointB) / 2;
            // Children are placed in the bar's parent frame with zero rotation, then parented to
            // this rotated bar keeping their world pose.
            ResearchLineUI lineDrawer = Instantiate(m_linePrefab, transform.parent);
            lineDrawer.transform.localEulerAngles = Vector3.zero;
            // Passing m_dependentElement makes the child show the same researched or locked state
            // as this bar.
            lineDrawer.SetLine(m_dependentElement, pointCenter, Vector2.Distance(PointA, PointB));
            lineDrawer.transform.SetParent(transform, true);
            
            // Second segment runs from the research element's top edge (centre y plus half
            // ELEMENT_SIZE) to the bar's y; it also tracks the dependent research.
            float pointYResearch = m_researchElement.element.GetComponent<RectTransform>().anchoredPosition.y + ELEMENT_SIZE / 2;
            float pointXResearch = m_researchElement.element.GetComponent<RectTransform>().anchoredPosition.x;
            float pointYAux = GetComponent<RectTransform>().anchoredPosition.y;
            float pointXAux = m_researchElement.element.GetComponent<RectTransform>().anchoredPosition.x;
            Vector2 PointC = new Vector2(pointXResearch, pointYResearch);
            Vector2 PointD = new Vector2(pointXAux, pointYAux);
            Vector2 pointCenterAux = (PointC + PointD) / 2;
            ResearchLineUI lineDrawer2 = Instantiate(m_linePrefab, transform.parent);
            lineDrawer2.transform.localEulerAngles = Vector3.zero;
            lineDrawer2.SetLine(m_dependentElement, pointCenterAux, Vector2.Distance(PointC, PointD));
            lineDrawer2.transform.SetParent(transform, true);
        }

        private void SetOneLine()
        {
            Vector2 pointA = m_dependentElement.element.GetComponent<RectTransform>().anchoredPosition;
            Vector2 pointB = m_researchElement.element.GetComponent<RectTransform>().anchoredPosition;
            float distance = Vector2.Distance(pointA, pointB);
            transform.position = (m_dependentElement.element.transform.position + m_researchElement.element.transform.position) / 2f;
            SetRotation();
            // Subtracting ELEMENT_SIZE trims half an element at each end, so centres 200 apart
            // give a height of 113.
            SetHeight(distance - ELEMENT_SIZE);
        }

        /// <summary>
        /// Vector2.Angle is unsigned, so 180 minus the angle from straight down gives the angle
        /// from up to the vector from the research element to the midpoint. The sign comes from
        /// vector2.x: with the element straight to the right, x &lt; 0 and the angle is 90, which
        /// lays the bar horizontally.
        /// </summary>
        private void SetRotation()
        {
            Vector2 pointA = transform.position;
            Vector2 pointB = pointA + new Vector2(0, 1);
            Vector2 vector1 = pointA - pointB;
            Vector2 vector2 = pointA - (Vector2)m_researchElement.element.transform.position;
            float angle = 180 - Vector2.Angle(vector1, vector2);

            if (vector2.x < 0) {
                transform.localEulerAngles = new Vector3(0, 0, angle);
            }
            else {
                transform.localEulerAngles = new Vector3(0, 0, -angle);
            }
        }

        private void SetHeight(float height)
        {
            // Width is fixed to LINE_WIDTH; only the length along the local y axis changes.
            GetComponent<RectTransform>().sizeDelta = new Vector2(LINE_WIDTH, height);
        }

        private void UpdateResearchState(ResearchConfig config)
        {
            // This handler only switches to researched; only SetLine shows the locked object
            // again.
            if (m_dependentElement.element.Data.Config.Id == config.Id) {
                m_lockedLine.SetActive(false);
                m_researchedLine.SetActive(true);
            }
        }
    }
}
