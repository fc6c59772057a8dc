/*
 * Picks a Wwise event to post or stop on a game object, choosing among per-type events with a
 * default fallback. After Unity deserialises it, the serialized type/event pairs are copied into a
 * dictionary, and every lookup goes through GetEvent(Type). Callers pass either a type or a
 * character; the character's SoundType is used when one is present, and the serialized m_type
 * otherwise.
 */
using System;
using System.Collections.Generic;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New
{
	[Serializable]
	public class SoundEvent : ISerializationCallbackReceiver
	{
		[Serializable]
		public enum Type
		{
			NULL = -1,
			DEFAULT = 0,
			P1 = 1,
			P3 = 2,
			P3E = 3,
		}

		[Serializable]
		private struct Pair
		{
			[SerializeField] private Type m_type;
			[SerializeField] private AK.Wwise.Event m_event;
			public Type Type { get => m_type; set => m_type = value; }
			public AK.Wwise.Event Event { get => m_event; set => m_event = value; }
		}

		[Serializable]
		private enum Mode
		{
			DEFAULT,
			OVERRIDE,
		}

		[SerializeField] private AK.Wwise.Event m_event;
		[SerializeField] private List<Pair> m_events;
		[SerializeField] private Mode m_mode;
		[SerializeField] private Type m_type;

		private Dictionary<Type, AK.Wwise.Event> m_eventsDictionary = new Dictionary<Type, AK.Wwise.Event>();


		public void Post(GameObject gameObject, Type type)
		{
			GetEvent(type).Post(gameObject);
		}

		public void Post(GameObject gameObject, MapNullable<BaseCharacterLogic> character)
		{
			GetEvent(character).Post(gameObject);
		}

		public void Stop(GameObject gameObject, Type type)
		{
			GetEvent(type).Stop(gameObject);
		}

		public void Stop(GameObject gameObject, MapNullable<BaseCharacterLogic> character)
		{
			GetEvent(character).Stop(gameObject);
		}

		public static Type GetType(MapNullable<BaseCharacterLogic> character, Type type)
		{
			return character.IsNull() ? type : character.Value.SoundType;
		}

		public AK.Wwise.Event GetEvent(MapNullable<BaseCharacterLogic> character)
		{
			return GetEvent(character.IsNull() ? m_type : character.Value.SoundType);
		}

		public AK.Wwise.Event GetEvent(Type type)
		{
			// In OVERRIDE mode the requested type wins unless it is NULL. In DEFAULT mode the
			// argument, including a character's type, is ignored and m_type is used. Example: in
			// OVERRIDE with m_type DEFAULT and pairs {P1: A}, P1 gives A, P3 falls back to
			// m_event, and NULL looks up DEFAULT.
			if (m_mode == Mode.OVERRIDE)
				return type != Type.NULL ? GetEvent(type) : GetEvent(m_type);

			return GetEvent(m_type);

			AK.Wwise.Event GetEvent(Type t)
			{
				return m_eventsDictionary.ContainsKey(t) ? m_eventsDictionary[t] : m_event;
			}
		}

		public void OnBeforeSerialize()
		{
		}

		private void FillEventDictionary()
		{
			m_eventsDictionary.Clear();
			for (int i = 0; i < m_events.Count; i++)
			{
				Pair pair = m_events[i];
				// Dictionary.Add throws if the serialized list repeats a type.
				m_eventsDictionary.Add(pair.Type, pair.Event);
			}
		}

		public void OnAfterDeserialize()
		{
			FillEventDictionary();
		}

		public static implicit operator SoundEvent(AK.Wwise.Event @event)
		{
			// The new instance has no pairs, mode DEFAULT and type DEFAULT, so every lookup falls
			// back to the wrapped event reference.
			return new SoundEvent { m_event = new AK.Wwise.Event { ObjectReference = @event.ObjectReference } };
		}

		public static implicit operator AK.Wwise.Event(SoundEvent @event)
		{
			return new AK.Wwise.Event { ObjectReference = @event.m_event.ObjectReference };
		}
	}
}
