/*
 * A MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;

namespace Oblelin.Game.Character.UI
{
    public class EmployeeOverviewUI : MonoBehaviour
    {
    }
}
