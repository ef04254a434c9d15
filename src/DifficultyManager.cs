using UnityEngine;

// Shows the vs-computer difficulty: its name and as many lit stars (of five) as its rank.
public class DifficultyManager : MonoBehaviour {
    static readonly string[] names = { "Very Easy", "Easy", "Medium", "Hard", "Very Hard" };

    public void SetDifficultyLevel(int difficulty) {
        transform.Find("textName").GetComponent<UILabel>().text = names[difficulty];
        for (int i = 0; i < names.Length; i++) {
            transform.Find("star" + i).GetComponent<UISprite>().spriteName = i <= difficulty ? "star" : "starx";
        }
    }
}
