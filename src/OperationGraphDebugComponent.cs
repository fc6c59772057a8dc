/*
 * Debug host for an operation graph. It builds the graph from the assigned config, passing its
 * Animator and itself as the activate, deactivate and throwable targets, then ticks it each frame.
 * The interface methods are empty, so operations that call them have no effect.
 */
using Engine.OperationGraph;
using Engine.OperationGraph.Base;
using Engine.OperationGraph.Operations.Interfaces;
using UnityEngine;
using UnityEngine.InputSystem;

public class OperationGraphDebugComponent : MonoBehaviour, IActivate, IDeactivate, IThrowable
{
   [SerializeField] BaseOperationGraphConfig m_graphConfig;

   BaseOperationGraph m_graph;

   void Start()
   {
      OperationObject operationObject = new OperationObject();
      operationObject.Add<Animator>(GetComponent<Animator>());
      operationObject.Add<IActivate>(this);
      operationObject.Add<IDeactivate>(this);
      operationObject.Add<IThrowable>(this);
      m_graph = m_graphConfig.Create(operationObject);

      m_graph.Init();
   }

   void Update()
   {
      // A false result means the graph has finished, so the same setup as Start builds and
      // initializes a new one.
      if (m_graph.Update(Time.deltaTime))
      {
         return;
      }

      // Just restart the graph if it's over.
      OperationObject operationObject = new OperationObject();
      operationObject.Add<Animator>(GetComponent<Animator>());
      operationObject.Add<IActivate>(this);
      operationObject.Add<IDeactivate>(this);
      operationObject.Add<IThrowable>(this);
      m_graph         = m_graphConfig.Create(operationObject);

      m_graph.Init();
   }

   public void Activate()
   {
   }

   public void Deactivate()
   {
   }

   public void Hold()
   {
   }

   public void Throw()
   {
   }
}
