/*
 * Singleton component that, at Start, compiles each line of a text asset into a case-insensitive
 * regex and then reports whether any pattern matches a string.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using UnityEngine;
using UnityCommon.Singleton;

// Checks strings against a list of regex patterns, one per line of the words file.
// If any pattern matches, the string is reported as bad.
namespace UnityCommon
{
    public class WordFilter : SingletonBehaviour<WordFilter>
    {
        private List<Regex> patterns;

        public TextAsset wordsFile;

        void Start()
        {
            patterns = new List<Regex>();

            StringReader reader = new StringReader(wordsFile.text);
            string lineText;
            // Lines are read until the text ends, and each non-blank one becomes its own pattern; a
            // line that is not a valid regex throws here and stops loading.
            while ((lineText = reader.ReadLine()) != null)
            {
                if (!string.IsNullOrWhiteSpace(lineText))
                    patterns.Add(new Regex(lineText, RegexOptions.IgnoreCase | RegexOptions.Singleline));
            }
        }

        public bool IsBadString(string words)
        {
            // Before Start has run the pattern list is null, so every string counts as not bad; a
            // null input also returns false.
            if (patterns != null && words != null)
            {
                foreach (Regex pattern in patterns)
                {
                    if (pattern != null && pattern.IsMatch(words))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
