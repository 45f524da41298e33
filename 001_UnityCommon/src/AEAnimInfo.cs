/*
 * Stores a width and a height as public fields on a component.
 */
using UnityEngine;

public class AEAnimInfo : MonoBehaviour
{
    public float width;
    public float height;
}
