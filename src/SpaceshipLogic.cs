/*
 * Drives a ship's scene object. Init reads the ship's landing pad and passengers. A ship flagged
 * to land starts at the pad's start pose and plays its landing timeline; any other ship snaps
 * straight to the pad's end pose. When the timeline stops, each passenger is spawned as an NPC
 * where its cinematic character ended. Init clears the landing flag, so a ship spawned again shows
 * up already landed.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.CharacterCustomization;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Playables;
using Entity = Unity.Entities.Entity;

public class SpaceshipLogic : MonoBehaviour, IEntityRefHandler
{
    [SerializeField] 
    private PlayableDirector m_director;
    
    [SerializeField] 
    private CustomizationLogic[] m_cinematicPassengers;
    
    [SerializeField] 
    private BoxCollider m_collider;

    private Entity m_entity;
    private Entity m_landingPad;
    /// <summary>
    /// Passenger i is paired with cinematic character i, so the cinematic character array must be
    /// at least as long as the passenger list.
    /// </summary>
    private List<Entity> m_passangers = new List<Entity>();

    public void Init(Unity.Entities.EntityManager entityManager, Entity entity)
    {
        m_entity = entity;
        m_landingPad = ECS.Get<HasLandingPadComponent>(entity).LandingPad;

        
        var passengers = ECS.GetDynamicBuffer<PassengerComponent>(m_entity);
        for (var i = 0; i < passengers.Length; i++)
        {
            m_passangers.Add(passengers[i].Passenger);
        }
        
        var landingPosition = ECS.Get<EndLandingTransformComponent>(m_landingPad);
        if (ECS.Has<NeedLandComponent>(entity))
        {
            var landingPadPosition = ECS.Get<StartLandingTransformComponent>(m_landingPad);
            var t = transform;
            t.position = landingPadPosition.Position;
            t.rotation = landingPadPosition.Rotation;
            ApplyAppearanceToCinematicCharacter();
            m_director.Play();
            // Fires once the timeline stops and turns the passengers into NPCs through OnLand.
            m_director.stopped += OnLand;
            
            ECS.Remove<NeedLandComponent>(entity);
        }
        else
        {
            var t = transform;
            t.position = landingPosition.Position;
            t.rotation = landingPosition.Rotation;
        }

        landingPosition = ECS.Get<EndLandingTransformComponent>(m_landingPad);
        // Offsets the collider from the ship's current position to the pad's end point, raised by
        // half its height so its base rests there. For example, a ship at height 10 above an end
        // point at 0 with a box 4 high gets a centre 8 below.
        m_collider.center = landingPosition.Position - transform.position + Vector3.up * m_collider.size.y / 2;
    }

    private void ApplyAppearanceToCinematicCharacter()
    {
        var count = m_passangers.Count;
        for (var i = 0; i < count; i++)
        {
            var passanger = m_passangers[i];
            // Passengers lacking customization or gender leave their cinematic character with its
            // default look.
            if (!ECS.HasObject<CustomizationComponent>(passanger) || !ECS.Has<GenderComponent>(passanger))
            {
                continue;
            }

            var character = m_cinematicPassengers[i];
            var passangerCustomization = ECS.GetObject<CustomizationComponent>(passanger);
            var gender = ECS.Get<GenderComponent>(passanger);
            character.Setup(gender.Gender, passangerCustomization);
            character.Apply();
        }
    }

    private void OnLand(PlayableDirector director)
    {
        var count = m_passangers.Count;
        for (var i = 0; i < count; i++)
        {
            var passanger = m_passangers[i];
            var character = m_cinematicPassengers[i].transform;
            BaseNPCFactory.CreateBaseNPC(new BaseNPCSpawnData
            {
                Position = character.position,
                Rotation = character.rotation.eulerAngles
                , HireInstantly = false
            },passanger);
        }
    }
}
