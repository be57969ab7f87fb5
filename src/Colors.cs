/*
 * Picks colors from the inspector-set colorsList: a shuffled sample, a consecutive run, one random
 * entry, or the entry after a given one.
 */
using UnityEngine;
using System.Collections.Generic;

public class Colors : MonoBehaviour {
    public List<Color> colorsList;

    void Awake() {
    }

    void Start() {
    }

    public List<Color> getRandomColors(int count = 1) {
        List<Color> shuffled = new List<Color>(colorsList);
        shuffled.Shuffle();

        return shuffled.GetRange(0, count);
    }

    public List<Color> getRandomColorsInARaw(int count = 1) {
        // The int Random.Range excludes its maximum, so the start index runs from 0 to Count-count
        // and the run ends at the list's last color at most; e.g. 5 colors and count 2 start at 0 to 3.
        return colorsList.GetRange(Random.Range(0, colorsList.Count - count + 1), count);
    }

    public Color getRandomColor() {
        return colorsList[Random.Range(0, colorsList.Count)];
    }

    public Color getNextColor(Color currentColor) {
        // A color not in the list gives IndexOf -1, which wraps to index 0.
        return colorsList[(colorsList.IndexOf(currentColor) + 1) % colorsList.Count];
    }
}
