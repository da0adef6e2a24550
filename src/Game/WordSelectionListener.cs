using UnityEngine;

namespace Game
{
    /// <summary>
    /// Receives what the player does on the letter field. Cells are given as (column, row).
    /// </summary>
    public interface WordSelectionListener
    {
        void OnSelection(string word, Vector2 start, Vector2 end);

        /// <summary>
        /// Returns true when the cleared selection was still accepted as a word.
        /// </summary>
        bool OnSelectionCleared(string word, Vector2 start, Vector2 end);

        void OnClick(Vector2 point);
    }
}
