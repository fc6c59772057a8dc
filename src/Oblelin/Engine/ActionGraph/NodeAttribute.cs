using System;
using System.Linq;
using UnityEngine;


namespace Oblelin.Engine.ActionGraph
{
    /// <summary>
    /// Attribute for node fields 
    /// </summary>
    public class NodeAttribute : Attribute
    {
        /// <summary>
        /// The group the node type is categorized in.
        /// </summary>
        public string Group { get; private set; }

        /// <summary>
        /// The display name of the node type.
        /// </summary>
        public string DisplayName { get; private set; }


        /// <summary>
        /// Create a new node attribute.
        /// </summary>
        /// <param name="group">The group within the visual graph hierarchy the node should be categorized in.</param>
        /// <param name="displayName">The display name of the node.</param>
        public NodeAttribute(string group, string displayName)
        {
            // Group places the node in the visual graph hierarchy; a node marked "Hidden", such as
            // the start node, uses this value.
            Group = group;
            // DisplayName is the label shown for the node type in the graph.
            DisplayName = displayName;
        }
    }

    /// <summary>
    /// Attribute for specifying node colors in the visual framework.
    /// </summary>
    public class NodeColorAttribute : Attribute
    {
        /// <summary>
        /// The node's color.
        /// </summary>
        public Color Color { get; private set; }


        /// <summary>
        /// Create a new node color attribute.
        /// </summary>
        /// <param name="r">The red component of the color [0, 1] range.</param>
        /// <param name="g">The green component of the color [0, 1] range.</param>
        /// <param name="b">The blue component of the color [0, 1] range.</param>
        /// <param name="a">The alpha component of the color [0, 1] range.</param>
        public NodeColorAttribute(float r, float g, float b, float a)
        {
            // Channels are passed to Color as given and are not clamped here, so a value above 1
            // reaches the color unchanged.
            Color = new Color(r, g, b, a);
        }
    }

    /// <summary>
    /// Attribute for node properties that can be connected as outputs from the node.
    /// </summary>
    public class OutputAttribute : Attribute { }
}
