/*
 * Holds the UI references for one island information row: label, value, sub-label and coin icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class IslandInfoItem : MonoBehaviour
{
    public Text Label;
    public Text Value;
    public Image coinImage;
    public Sprite coinSprite;
    public Text SubLabel;
}
