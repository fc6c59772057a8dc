/*
 * Picks which visitors a spaceship brings by walking the configured spawn order list, keeping a
 * read position in m_spawnPointer between calls so each call continues where the last one stopped.
 * Entries whose required reputation exceeds the current global reputation are skipped but still
 * consumed. When the walk passes the end of the list, it wraps to the start once to fill the
 * remaining places. OnDestroy resets the position so the next run starts from the top of the list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Unity.Entities;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game;
using Oblelin.Game.BaseCamp.Economy;

[SingletonHasGameData]
public class BaseNPCSelectManager : Singleton<BaseNPCSelectManager>
{
    /// <summary>
    /// Index of the next spawn order entry to consider; it advances past every entry examined,
    /// whether accepted or skipped.
    /// </summary>
    private int m_spawnPointer = 0;

    protected override void OnDestroy()
    {
        m_spawnPointer = 0;
    }
    
    public bool TrySelectVisitors(int spaceshipSize, out List<BaseNPCConfig> selectedVisitors)
    {
        selectedVisitors = new List<BaseNPCConfig>();
        ulong reputation = ECS.GetExistingSystem<GlobalReputationSystem>().GlobalReputation;
        
        var baseNpcAll = SingletonScriptableObject<BaseNPCSpawnOrderConifg>.Instance.BaseNPCSpawnOrderList;

        // A request larger than the whole list is refused up front, and the out list stays empty.
        if (spaceshipSize > baseNpcAll.Count)
        {
            Debug.LogWarning("The spaceship is requesting visitors more than the numbers of visitors stored in the database!");
            return false;
        }

        // count is the exclusive end of the window and grows by one for each skipped entry, so
        // skipped visitors are replaced by later ones. For example, with the pointer at 2, size 2
        // and entry 3 too demanding, entries 2, 4 and 5 are examined to fill two places.
        for (int i = m_spawnPointer, count = m_spawnPointer + spaceshipSize; i < count; i++)
        {
            if (i < baseNpcAll.Count)
            {
                var baseNpcConfig = baseNpcAll[i];
                if (reputation >= (ulong)baseNpcConfig.RequiredReputation)
                {
                    selectedVisitors.Add(baseNpcConfig);
                }
                else
                {
                    count++;
                }
                m_spawnPointer++;
            }
            else
            {
                // reload the pool
                int previousCount = count - i;
                m_spawnPointer = 0;
                // The wrapped pass also extends itself past skipped entries, but it is capped at
                // the list length and runs at most once, so a call can return fewer visitors than
                // requested.
                for (int previous = 0; previous < previousCount && previous < baseNpcAll.Count; previous++)
                {
                    var baseNpcConfig = baseNpcAll[previous];
                    if (reputation >= (ulong)baseNpcConfig.RequiredReputation)
                    {
                        selectedVisitors.Add(baseNpcConfig);
                    }
                    else
                    {
                        previousCount++;
                    }
                    m_spawnPointer++;
                }
                break;
            }
        }

        // Success needs only one selected visitor, not the full requested number; a size of zero
        // or fewer always ends here as a failure.
        if (selectedVisitors.Count > 0)
        {
            return true;
        }

        Debug.LogWarning("There is no available visitors in the database! (Or not meet the requirement)");
        return false;
    }
}
