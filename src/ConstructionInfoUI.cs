/*
 * Shows a buildable object's name, description, one cost row per item and an availability line.
 * Setup rebuilds the rows, keeps the items and unlock requirements, and subscribes to the
 * warehouse storage's add and remove events. Those events call Refresh, which reruns
 * RefreshUnlockRequirements against the current warehouse contents, and OnDestroy removes the
 * subscription.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using static Oblelin.Engine.TransformExtensions;
using Oblelin.Game.Item;
using Oblelin.Game.Research.UnlockRequirement;
using Oblelin.Game.Storage;
using Oblelin.Game.UI;
using TMPro;
using UnityEngine;

public class ConstructionInfoUI : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI      m_objectNameTMP;
    [SerializeField] private TextMeshProUGUI      m_objectDescriptionTMP;
    [SerializeField] private TextMeshProUGUI      m_constructionInfoTMP;
    [SerializeField] private Transform            m_itemsContainer;
    [SerializeField] private ItemCostUI           m_itemUIPrefab;
    
    private IEnumerable<ItemQuantity> m_items;
    private UnlockRequirements        m_unlockRequirements;
    private IStorage                  m_targetStorage;
    
    public void Setup(string objectName, string objectDescription, IEnumerable<ItemQuantity> items,
        UnlockRequirements unlockRequirements)
    {
        // Removes the rows from an earlier Setup so that a reused widget does not stack cost rows.
        m_itemsContainer.DestroyChildrenGameObjects();
        m_objectNameTMP.text = objectName;
        m_objectDescriptionTMP.text = objectDescription;

        foreach(var item in items)
        {
            Instantiate(m_itemUIPrefab, m_itemsContainer).Setup(item);
        }
        
        m_unlockRequirements = unlockRequirements;
        if (m_targetStorage != null)
        {
            m_targetStorage.OnItemAdded -= Refresh;
            m_targetStorage.OnItemRemoved -= Refresh;
        }
        // The warehouse is fetched again on every Setup, and the handlers were detached from the
        // previous storage just above.
        m_targetStorage = Singleton<InventorySystem>.Instance.GetStorage(StorageType.Warehouse);
        // The same enumerable is kept and enumerated again by Has on every refresh.
        m_items = items;

        RefreshUnlockRequirements();
        // Earlier subscriptions are removed above, so OnDestroy removes the only remaining pair.
        m_targetStorage.OnItemAdded += Refresh;
        m_targetStorage.OnItemRemoved += Refresh;
    }

    public void Refresh(StorageItemChangeData eventData) => RefreshUnlockRequirements();

    public void RefreshUnlockRequirements()
    {
        if(Singleton<InventorySystem>.Instance.GetStorage(StorageType.Warehouse).Has(m_items))
        {
            // A default UnlockRequirements value means no requirements were given and counts as
            // met.
            if (m_unlockRequirements.Equals(default(UnlockRequirements)) || 
                m_unlockRequirements.AreAllRequirementsMet(ConfigId.Empty))
            {
                m_constructionInfoTMP.text = "<color=green>Construction Available</color>";
                return;
            }
        }

        // The red path appends the requirement text even when only the items are missing.
        m_constructionInfoTMP.text = "<color=red>Construction Unavailable</color>\n";
        m_constructionInfoTMP.text += m_unlockRequirements.ToString();
    }
    
    private void OnDestroy()
    {
        // Relies on Setup having run, so that m_targetStorage is set.
        m_targetStorage.OnItemAdded -= Refresh;
        m_targetStorage.OnItemRemoved -= Refresh;
    }
}
