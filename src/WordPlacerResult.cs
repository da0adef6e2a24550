/*
 * One layer: letters as [y][x], its words, and each word's cells in letter order.
 */
using System.Collections.Generic;
using UnityEngine;

public class WordPlacerResult {
    public char[][] letters;

    public List<string> words;
    
    public Dictionary<string, List<Vector2>> wordPosition;
    
    public bool hasBonus;
}
