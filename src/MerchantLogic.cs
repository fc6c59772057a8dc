/*
 * Lets the merchant's scene object switch its interaction executor on or off by activating or
 * deactivating that executor's GameObject.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Sirenix.Serialization;
using Unity.Entities;

using TMPro;

using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;

public class MerchantLogic : BaseNpcLogic
{
    [SerializeField]
    private MerchantInteractExecutor m_interactor;
    public void SetInteractor(bool isActive)
    {
        m_interactor.gameObject.SetActive(isActive);
    }
}
