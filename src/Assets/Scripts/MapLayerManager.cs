/*
 * Swaps map layers between an old and a new GameObject according to Dialogue System Lua booleans.
 * Each MapLayer names a Lua variable. CheckForMapLayerUpdates reads that variable for every entry,
 * shows the new object and hides the old one when it is true, and does the reverse when it is
 * false. Empty object slots are skipped, so a layer may fill only one side.
 */
using System.Collections.Generic;
using UnityEngine;
using PixelCrushers.DialogueSystem;

public class MapLayerManager : MonoBehaviour
{
    public List<MapLayer> mapLayers;

    public void CheckForMapLayerUpdates()
    {
        foreach (var mapLayer in mapLayers) 
        {
            // The same Lua variable may appear in several entries; each entry is handled on its
            // own, in list order.
            if (DialogueLua.GetVariable(mapLayer.variableName).AsBool)
            {
                if (mapLayer.mapLayerGameObject_New != null)
                {
                    mapLayer.mapLayerGameObject_New.SetActive(true);
                }

                if (mapLayer.mapLayerGameObject_Old != null)
                {
                    mapLayer.mapLayerGameObject_Old.SetActive(false);
                }
            }
            else
            {
                if (mapLayer.mapLayerGameObject_New != null)
                {
                    mapLayer.mapLayerGameObject_New.SetActive(false);
                }

                if (mapLayer.mapLayerGameObject_Old != null)
                {
                    mapLayer.mapLayerGameObject_Old.SetActive(true);
                }
            }
        }      
    }
}

/// <summary>
/// Serializable so the mapLayers list can be filled in the Unity Inspector.
/// </summary>
[System.Serializable]
public class MapLayer 
{
    public GameObject mapLayerGameObject_New;
    public GameObject mapLayerGameObject_Old;
    public string variableName;
}
