/*
 * Empty marker attribute deriving from Unity's PropertyAttribute; it carries no data.
 */
using UnityEngine;

public class MTFAttribute : PropertyAttribute
{
}
