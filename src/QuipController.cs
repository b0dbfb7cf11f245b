using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The board's quip settings: a prefab and a most-at-once for each quip type.
/// </summary>
[Serializable]
public class QuipController
{
    [Serializable]
    public class QuipSettings
    {
        public Quip prefab;
        public int maxOnBoard = 3;
    }

    [Serializable]
    public class InstantGroupSettings
    {
        public bool allowRespawning = true;
    }

    public QuipSettings[] quips = new QuipSettings[0];
    public InstantGroupSettings instaGroup = new InstantGroupSettings();

    [NonSerialized]
    private Dictionary<Quip.QuipType, QuipSettings> byType;

    public void Initialise()
    {
        byType = new Dictionary<Quip.QuipType, QuipSettings>();
        foreach (QuipSettings settings in quips) {
            byType[settings.prefab.Type] = settings;
        }
    }

    public Quip PrefabFor(Quip.QuipType type)
    {
        QuipSettings settings;
        return byType.TryGetValue(type, out settings) ? settings.prefab : null;
    }

    /// <summary>
    /// True when the board holds as many quips of the type as it may, or the type has no prefab.
    /// </summary>
    public bool IsAtMax(Quip.QuipType type)
    {
        QuipSettings settings;
        if (!byType.TryGetValue(type, out settings)) {
            return true;
        }
        int onBoard = 0;
        foreach (Quip quip in UnityEngine.Object.FindObjectsOfType(typeof(Quip))) {
            if (quip.Type == type && quip.cubeAttachedTo != null && quip.transform.parent == quip.cubeAttachedTo.transform) {
                onBoard++;
            }
        }
        return onBoard >= settings.maxOnBoard;
    }
}
