/*
 * Walks an NNode graph one active node at a time. Init makes the entry node active and begins it.
 * Each Process call runs the active node; when it completes, the processor ends it, follows its
 * output and begins the next node, continuing at once unless the link is delayed. Without an
 * output it goes back to the entry node.
 */
using Engine.NGraph.Runtime.Nodes.Base;

namespace Engine.NGraph.Runtime
{
    public class NProcessor
    {
        public NGraphConfig GraphConfig { get; private set; }
        /// <summary>
        /// Shared by all processors; the Init overload without a GUID takes its value and then
        /// increments it, so the first such processor gets 0 and the next gets 1.
        /// </summary>
        private static long m_instanceCount;
        
        public long GUID { get; private set; }
        
        private NNode m_entryNode;
        
        private NNode m_activeNode;
        /// <summary>
        /// True between Begin and End, so Reinit and Destroy end a node at most once.
        /// </summary>
        private bool m_activeNodeActive;

        public NProcessor Init(long guid, NNode entryNode, NGraphConfig graphConfig)
        {
            GraphConfig = graphConfig;
            m_entryNode = entryNode;
            GUID = guid;
            Init();
            return this;
        }

        public NProcessor Init(NNode entryNode, NGraphConfig graphConfig)
        {
            GraphConfig = graphConfig;
            m_entryNode = entryNode;
            GUID = m_instanceCount++;
            Init();
            return this;
        }

        private void Begin()
        {
            m_activeNodeActive = true;
            m_activeNode.Begin(this);
        }

        private void End()
        {
            m_activeNodeActive = false;
            m_activeNode.End(this);
        }

        public void Reinit()
        {
            if (m_activeNodeActive)
            {
                End();
            }
            Init();
        }

        private void Reset()
        {
            Init();
        }
        
        private void Init()
        {
            m_activeNode = m_entryNode;
            Begin();    
        }

        public NState Process()
        {
            // Init must have run first, otherwise m_activeNode is null.
            NResult result = m_activeNode.Run(this);
            switch (result.State)
            {
                case NState.COMPLETE:
                case NState.BREAK:
                    End();
                    if (result.Output)
                    {
                        m_activeNode = result.Output.Node;
                        Begin();
                        
                        if (!result.Output.Delay)
                        {
                            // A link without delay is followed within this call, so a chain of
                            // nodes that complete at once finishes in one Process call, each step
                            // adding a stack frame.
                            return Process();    
                        }
                        else
                        {
                            return NState.RUNNING;
                        }
                    }
                    else
                    {
                        // Restarts at the entry node and reports the finished node's own COMPLETE
                        // or BREAK state.
                        Reset();
                        return result.State;
                    }
                case NState.RESET:
                    End();
                    Reset();
                    // Runs the entry node once right away; that call's state is discarded and
                    // RUNNING is reported.
                    Process();
                    return NState.RUNNING;
            }

            return NState.RUNNING;
        }

       

        /// <summary>
        /// Shortcut for NTarget.Add and NTarget.Remove with this processor.
        /// </summary>
        public void Add<T>(T component)
        {
            NTarget.Add(this, component);
        }

        public void Remove<T>(T component)
        {
            NTarget.Remove(this, component);
        }

        public void Destroy()
        {
            if (m_activeNodeActive)
            {
                End();
            }
        }

        public static implicit operator bool(NProcessor processor)
        {
            return processor != null;
        }
    }
}
