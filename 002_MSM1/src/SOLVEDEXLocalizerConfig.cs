/*
 * Asset holding an array of master text assets, read through a property, plus a serializable
 * reference type for it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DLC;

public class SOLVEDEXLocalizerConfig : ScriptableObject
{
    public SOLVEDEXMasterText[] mtfAll;

    /// <summary>
    /// Returns the same array held in the field, so changes made through it alter the asset's
    /// array.
    /// </summary>
    public SOLVEDEXMasterText[] MTFs
    {
        get
        {
            return this.mtfAll;
        }
    }
}

[Serializable]
public class SOLVEDEXLocalizerConfigRef : ObjectRef<SOLVEDEXLocalizerConfig>
{
}
