/*
 * Shows the cinematic player object whose gender matches the player entity's gender and hides the
 * other one, checking both of the two slots.
 */
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using UnityEngine;

[System.Serializable]
public struct CinematicPlayerObject
{
    [SerializeField] GameObject m_cinematicPlayer;
    [SerializeField] Gender m_gender;

    public GameObject CinematicPlayer => m_cinematicPlayer;
    public Gender Gender => m_gender;
}

public class CinematicPlayerActionLogic : ActionLogic
{
    private const int MAX_CINEMATIC_PLAYERS = 2;
    [SerializeField] CinematicPlayerObject[] m_cinematicPlayerObjects = new CinematicPlayerObject[MAX_CINEMATIC_PLAYERS];

    public override void ExecuteAction()
    {
        var playerGender = Singleton<GameData>.Instance.PlayerEntity.Get<GenderComponent>().Gender;

        // Walks exactly two slots; if both slots share the player's gender, both are shown.
        for (int i = 0; i < MAX_CINEMATIC_PLAYERS; i++)
        {
            if (m_cinematicPlayerObjects[i].Gender == playerGender)
                m_cinematicPlayerObjects[i].CinematicPlayer.gameObject.SetActive(true);
            else
                m_cinematicPlayerObjects[i].CinematicPlayer.gameObject.SetActive(false);
        }
    }
}
