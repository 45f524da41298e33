/*
 * Holds two parent monster IDs, a resulting monster ID, and a time.
 */
using UnityEngine;

public struct BreedingCombination
{
    public int monster1;
    public int monster2;
    public int result;
    public int time;
}
