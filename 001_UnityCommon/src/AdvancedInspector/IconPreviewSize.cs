using UnityEngine;

namespace AdvancedInspector
{
    /// <summary>
    /// Size of an icon preview.
    /// </summary>
    public enum IconPreviewSize
    {
        /// <summary>
        ///		Icon Preview Size will be at a smallest render size
        /// </summary>
        Smallest,

        /// <summary>
        ///		Icon Preview Size will be at a smaller render size
        /// </summary>
        Small,

        /// <summary>
        ///		Icon Preview Size will be at a normal render size
        /// </summary>
        Normal,

        /// <summary>
        ///		Icon Preview Size will be at a larger render size
        /// </summary>
        Large,

        /// <summary>
        ///		Icon Preview Size will be at a largest render size
        /// </summary>
        Largest
    }
}
