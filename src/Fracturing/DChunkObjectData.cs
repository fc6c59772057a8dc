/*
 * Serializable bundle of the scene references one chunk needs: its object, mesh filter, renderer,
 * DCollider and transform. DAssetFamily reparents the transform under a body and wires the
 * collider to that body, and DChunk draws its gizmo from the filter's mesh.
 */
using System;
using UnityEngine;

namespace Fracturing
{
   [Serializable]
   public struct DChunkObjectData
   {
      [SerializeField] private GameObject m_gameObject;
      [SerializeField] private MeshFilter m_filter;
      [SerializeField] private MeshRenderer m_renderer;
      [SerializeField] private DCollider m_collider;
      [SerializeField] private Transform m_transform;
      
      public GameObject GetGameObject()
      {
         return m_gameObject;
      }

      public MeshFilter GetFilter()
      {
         return m_filter;
      }
      
      public DCollider GetCollider()
      {
         return m_collider;
      }

      /// <summary>
      /// Returns the stored MeshRenderer typed as the base Renderer.
      /// </summary>
      public Renderer GetRenderer()
      {
         return m_renderer;
      }

      public Transform GetTransform()
      {
         return m_transform;
      }

      public DChunkObjectData(GameObject gameObject, MeshFilter filter, MeshRenderer renderer, DCollider collider, Transform transform)
      {
         m_gameObject = gameObject;
         m_filter = filter;
         m_renderer = renderer;
         m_collider = collider;
         m_transform = transform;
      }
   }
}
