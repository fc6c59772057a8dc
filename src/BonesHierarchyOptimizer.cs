/*
 * On Awake, passes the names of the listed bones to Unity's
 * AnimatorUtility.OptimizeTransformHierarchy, which optimizes this object's transform hierarchy
 * and keeps those bones exposed.
 */
using UnityEngine;

public class BonesHierarchyOptimizer : MonoBehaviour
{
    #region SerializeField
    [SerializeField] private Transform[] _exposedBones;
    #endregion


    #region Unity functions
    private void Awake()
    {
        int numBonesToExpose = _exposedBones.Length;
        string[] exposedBoneNames = new string[numBonesToExpose];
        for (int i = 0; i < numBonesToExpose; i++)
        {
            // Only names are passed on, so exposed bones are matched by name rather than by
            // Transform reference.
            exposedBoneNames[i] = _exposedBones[i].name;
        }

        AnimatorUtility.OptimizeTransformHierarchy(gameObject, exposedBoneNames);
    }
    #endregion
}
