using UnityEngine;

// The archer's bow (one of the bow models) and the magnifier on it; magnifyGlass is the magnifier's glass.
public class PlayerChangeEquiptment : MonoBehaviour {
    public GameObject[] bows;
    public GameObject[] magnifies;
    public GameObject magnifyGlass;

    public void ChangeBow(int bowIndex) {
        for (int i = 0; i < bows.Length; i++) {
            bows[i].SetActiveRecursively(i == bowIndex);
        }
    }

    // magnifyIndex -1: no magnifier
    public void ChangeBow(int bowIndex, int magnifyIndex) {
        ChangeBow(bowIndex);
        for (int i = 0; i < magnifies.Length; i++) {
            magnifies[i].SetActiveRecursively(i == magnifyIndex);
        }
        magnifyGlass.SetActiveRecursively(magnifyIndex >= 0);
    }

    public void DisableGlass() {
        magnifyGlass.SetActiveRecursively(false);
    }
}
