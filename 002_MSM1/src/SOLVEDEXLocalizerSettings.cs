/*
 * Settings asset grouping master text arrays into one main platform entry and further platform
 * entries.
 */
using System;
using UnityEngine;

public class SOLVEDEXLocalizerSettings : ScriptableObject
{
    public SOLVEDEXLocalizationPlatform main;

    public SOLVEDEXLocalizationPlatform[] platforms;
}

[Serializable]
public class SOLVEDEXLocalizationPlatform
{
    public SOLVEDEXMasterText[] masterText;
}
