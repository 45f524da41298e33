/*
 * Options for fuzzy string comparison, each naming a distance or similarity measure plus a
 * case-sensitivity choice, and tolerance levels from Strong to Manual. The type is not a flags
 * enum and its values run sequentially, so options cannot be OR-combined into one value.
 */
using UnityEngine;

namespace FuzzyString
{
    public enum FuzzyStringComparisonOptions
    {
        UseHammingDistance,
        UseJaccardDistance,
        UseJaroDistance,
        UseJaroWinklerDistance,
        UseLevenshteinDistance,
        UseLongestCommonSubsequence,
        UseLongestCommonSubstring,
        UseNormalizedLevenshteinDistance,
        UseOverlapCoefficient,
        UseRatcliffObershelpSimilarity,
        UseSorensenDiceDistance,
        UseTanimotoCoefficient,
        CaseSensitive
    }

    public enum FuzzyStringComparisonTolerance 
    { 
        Strong, 
        Normal, 
        Weak, 
        Manual
    }
}
