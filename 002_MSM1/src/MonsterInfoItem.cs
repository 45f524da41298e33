/*
 * Has no logic of its own; Unity serializes the public fields, so they can be assigned in the
 * Inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class MonsterInfoItem : MonoBehaviour
{
    public Text ItemName;
    public Image Currency;
    public Text ItemValue;
}
