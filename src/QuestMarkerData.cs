/*
 * Pairs a quest marker's scene object with its priority as one value, set together through the
 * constructor.
 */
using UnityEngine;

public struct QuestMarkerData {
        public GameObject QuestMarkerObject;
        public QuestMarkerPriority QuestMarkerPriority;
        public QuestMarkerData(GameObject questMarkerObject, QuestMarkerPriority questMarkerPriority) {
            QuestMarkerObject = questMarkerObject;
            QuestMarkerPriority = questMarkerPriority;
        }
}
