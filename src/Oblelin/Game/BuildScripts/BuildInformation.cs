/*
 * Holds build metadata (revision, branch, pipeline label and a UTC timestamp) in a singleton asset
 * whose fields are serialized but hidden from the inspector, so they are set only through code.
 * Setup records the given values and stamps the time of the call, and Reset returns every field to
 * null or the default DateTime.
 */
using System;
using UnityEngine;
using Oblelin.Engine;

namespace Oblelin.Game.BuildScripts
{
    [CreateAssetMenu(menuName = "Oblelin/BuildSystem/BuildInformation")]
    public class BuildInformation : SingletonScriptableObject<BuildInformation>
    {
        [HideInInspector, SerializeField]
        string m_revision;
        [HideInInspector, SerializeField]
        string m_pipeline;
        [HideInInspector, SerializeField]
        string m_branchName;
        [HideInInspector, SerializeField]
        DateTime m_buildDate;

        public string Revision => m_revision;
        public string Pipeline => m_pipeline;
        public string BranchName => m_branchName;
        public DateTime BuildDate => m_buildDate;

        public void Setup(string revision, string branch, string pipeline = "Manual Build")
        {
            m_revision = revision;
            m_pipeline = pipeline;
            m_branchName = branch;
            m_buildDate = DateTime.UtcNow;
        }

        public void Reset()
        {
            m_revision = null;
            m_pipeline = null;
            m_branchName = null;
            m_buildDate = new DateTime();
        }
    }
}
