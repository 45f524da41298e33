/*
 * A ScriptableObject asset that holds a palette of list colours.
 */
using UnityEngine;

[CreateAssetMenu(menuName="Create UI Settings",order=-200)]
public class UISettings : ScriptableObject
{  
    public Color[] listColors;

    /// <summary>
    /// Wraps around the palette, so with 3 colours, n = 4 gives colour 1.
    /// </summary>
    public Color getListColor(int n) {
      return listColors[n % listColors.Length];
    }
}
