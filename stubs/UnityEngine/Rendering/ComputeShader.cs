// Stand-in for UnityEngine.ComputeShader: a compute program with its kernels by name; parameters are taken and kernels are not run.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ComputeShader : Object
    {
        private readonly List<string> m_Kernels = new List<string>();

        /// <summary>
        /// An unknown name is added and gets the next index, whereas Unity throws an
        /// ArgumentException for a kernel the shader lacks.
        /// </summary>
        public int FindKernel(string name)
        {
            int index = m_Kernels.IndexOf(name);
            if (index < 0)
            {
                m_Kernels.Add(name);
                index = m_Kernels.Count - 1;
            }
            return index;
        }

        /// <summary>
        /// Always gives 1, 1, 1, whereas Unity returns the kernel's declared thread group size.
        /// </summary>
        public void GetKernelThreadGroupSizes(int kernelIndex, out uint x, out uint y, out uint z)
        {
            x = 1;
            y = 1;
            z = 1;
        }

        public void SetInt(string name, int val) { }
        public void SetInt(int nameID, int val) { }
        public void SetFloat(int nameID, float val) { }
        public void SetBool(string name, bool val) { }
        public void SetVector(string name, Vector4 val) { }
        public void SetVector(int nameID, Vector4 val) { }
        public void SetTexture(int kernelIndex, string name, Texture texture) { }
        public void SetTextureFromGlobal(int kernelIndex, int nameID, int globalTextureNameID) { }
        public void SetBuffer(int kernelIndex, string name, ComputeBuffer buffer) { }
        public void SetBuffer(int kernelIndex, int nameID, ComputeBuffer buffer) { }
        public void Dispatch(int kernelIndex, int threadGroupsX, int threadGroupsY, int threadGroupsZ) { }
    }
}
