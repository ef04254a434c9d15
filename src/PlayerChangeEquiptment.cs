using UnityEngine;

public class PlayerChangeEquiptment : MonoBehaviour {
    public GameObject[] bows;
    public GameObject[] magnifies;
    public GameObject magnifyGlass;

    public void ChangeBow(int bowIndex) { }
    public void ChangeBow(int bowIndex, int magnifyIndex) { }
    public void DisableGlass() { }
}
