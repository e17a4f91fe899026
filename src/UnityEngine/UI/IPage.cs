using UnityEngine;

namespace UnityEngine.UI
{
    /// <summary>
    /// Paging contract. What range of indexes is valid is up to each implementer.
    /// </summary>
    public interface IPage
    {

        /// <summary>
        /// Shows the page at the given index.
        /// </summary>
        /// <param name="index">Index.</param>
        void ShowPage(int index);
    }
}
