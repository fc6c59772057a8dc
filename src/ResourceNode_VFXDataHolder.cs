/*
 * Holds the VFX settings for a resource node, and forwards material changes to its dissolve
 * material holders. AnimateDissolve clones this object, runs the dissolve on the clone's holders,
 * and counts their completions. Once all of them finish, it calls onComplete and destroys the
 * clone. ChangeDissolveMaterial, UseRimLight and ChangeToOriginalMaterials simply apply the same
 * call to each holder.
 */
using System;
using Oblelin.Engine;
using UnityEngine;
using UnityEngine.VFX;
using Random = UnityEngine.Random;

public class ResourceNode_VFXDataHolder : MonoBehaviour
{
    [SerializeField] private int m_spawnRate = 16;
    [SerializeField] private float m_emitterSize = 0.5f;
    [SerializeField] private float m_size = .2f;
    [SerializeField] private ResourceNode_DissolveMaterialHolder[] m_materialHolders = null;

    [SerializeField] private Transform m_vfxTransform;
    
    public int SpawnRate => m_spawnRate;

    public float EmitterSize => m_emitterSize;

    public float Size => m_size;

    public ResourceNode_DissolveMaterialHolder[] MaterialHolders
    {
        get => m_materialHolders;
        set => m_materialHolders = value;
    }

    public void ChangeDissolveMaterial()
    {
        foreach (var materialHolder in MaterialHolders)
        {
            materialHolder.ChangeDissolveMaterial();
        }
    }

    /// <summary>
    /// Animates resource dissolve. This method creates an instance of the object and destroys it once the animation has finished.
    /// </summary>
    /// <param name="duration">Dissolve animation duration</param>
    /// <param name="onComplete">OnComplete Callback</param>
    public void AnimateDissolve(float duration, Action onComplete = null)
    {
        // When there are no holders, the method returns straight away, and onComplete is never
        // called.
        if (MaterialHolders.Length == 0)
            return;

        // The clone is created without a parent, so it is given this object's world position,
        // world rotation, and lossyScale as its local scale to match on screen.
        GameObject copy = Instantiate(this.gameObject);
        copy.transform.position = transform.position;
        copy.transform.rotation = transform.rotation;
        copy.transform.localScale = transform.lossyScale;
        // The dissolve runs on the clone's own holders. onComplete is called before the clone is
        // destroyed.
        copy.GetComponent<ResourceNode_VFXDataHolder>().AnimateDissolveInternal(duration, () =>
        {
            onComplete?.Invoke();
            Destroy(copy);
        });
    }

    private void AnimateDissolveInternal(float duration, Action onComplete = null)
    {
        // A counter captured by each holder's callback. With three holders, onComplete fires on
        // the third callback, once the count reaches 3.
        int finishedCount = 0;

        foreach (var materialHolder in MaterialHolders)
        {
            materialHolder.AnimateDissolve(duration, () =>
            {
                finishedCount++;
                if (finishedCount == MaterialHolders.Length)
                {
                    onComplete?.Invoke();
                }
            });
        }
    }

    public void UseRimLight(bool value)
    {
        foreach (var materialHolder in MaterialHolders)
        {
            materialHolder.UseRimLight(value);
        }
    }

    public void ChangeToOriginalMaterials()
    {
        foreach (var materialHolder in MaterialHolders)
        {
            materialHolder.ChangeToOriginalMaterial();
        }
    }
}
