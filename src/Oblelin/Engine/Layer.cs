/*
 * Serializable wrapper around an integer layer value that converts implicitly to int.
 */
using System;
using UnityEngine;


namespace Oblelin.Engine
{
    [Serializable]
    public class Layer
    {
        [SerializeField] private int m_value;
        
        public static implicit operator int(Layer layer) => layer.m_value;
    }
}
