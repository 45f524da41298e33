/*
 * Empty marker attribute deriving from FieldAttribute; it declares no members.
 */
using UnityEngine;
using AdvancedInspector;

public class SOLVEDEXLocalizedAttribute : FieldAttribute
{
}
