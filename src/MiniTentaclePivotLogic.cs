/*
 * Grows the object's scale from zero at one unit per second. Once the X scale reaches 1, it spins
 * the object one degree per frame around the up axis.
 */
using UnityEngine;

public class MiniTentaclePivotLogic : MonoBehaviour
{
    private float m_size = 0f;

    private const float ROTATION_SPEED = 1f;

    private void Start()
    {
        transform.localScale = Vector3.one * m_size;
    }

    private void Update()
    {
        if (transform.localScale.x < 1f)
        {
            // The last growth step can push the scale slightly past 1 before rotation starts.
            m_size += Time.deltaTime;
            transform.localScale = Vector3.one * m_size;
        }
        else
        {
            transform.Rotate(Vector3.up, ROTATION_SPEED);
        }
    }
}
