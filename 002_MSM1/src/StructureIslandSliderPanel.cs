/*
 * Drives an island slider. Init stores the list of island ids and a callback, sets the slider's
 * maximum to the island count and starts on the first island. When the slider moves,
 * OnIslandChanged turns the value into a list index, swaps the handle sprite when one exists for
 * that index, and passes the island id at that index to the callback.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

using UnityCommon;
using DLC;


public class StructureIslandSliderPanel: MenuPanel {

    public Slider slider;
    public Image handle;
    public Sprite[] islandSprites;

    private List<int> islands;
    private Action<int> onSliderChanged;
    private int structureId;
    private int index;
    private int num_islands;
    private IGameContext context;


    public void Init(StructureData data, IGameContext context, List<int> islands, Action<int> onSliderChanged)
    {
        this.onSliderChanged = onSliderChanged;
        Debug.Log("Init slider!");
        this.context = context;
        this.islands = islands;
        index = 0;
        num_islands = islands.Count;
        // The maximum is the island count, and OnIslandChanged maps value v to index v - 1, so
        // index 0 sits at value 1.
        slider.maxValue = num_islands;
        slider.value = index + 1;
        if (islandSprites[index] != null)
        {
            handle.sprite = islandSprites[index];
        }
        
    }


    /// <summary>
    /// For example, a value of 3 selects index 2 and reports islands[2].
    /// </summary>
    public void OnIslandChanged(float v)
    {
        // A value of 0, the slider's minimum, stays on the first island.
        index = Math.Max(0, (int)v - 1);
        if (islandSprites.Length > index && islandSprites[index] != null)
        {
            handle.sprite = islandSprites[index];
        }

        UpdateValues();
    }

    /// <summary>
    /// The callback runs only when one was supplied and the index falls inside the island list.
    /// </summary>
    void UpdateValues()
    {
        if (onSliderChanged != null)
        {
            Debug.LogFormat("index {0}", index);
            Debug.LogFormat("num islands {0}", num_islands);
            Debug.LogFormat("islands[index] {0}", islands);
            Debug.LogFormat("onSliderChanged {0}", onSliderChanged.Method.Name);

            if (index < num_islands)
            {
                onSliderChanged(islands[index]);
            }
        }
    }

}
