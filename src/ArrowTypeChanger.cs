using UnityEngine;

// Shows one model of several (characters, bows or arrows) and hides the others.
public class ArrowTypeChanger : MonoBehaviour {
    public GameObject[] models;

    public GameObject ChangeArrow(int index, bool visible) {
        for (int i = 0; i < models.Length; i++) {
            models[i].SetActiveRecursively(visible && i == index);
        }
        return models[index];
    }
}
