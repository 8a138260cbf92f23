using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds a UI Text that other scripts write through its text field.
/// </summary>
public class GameText : MonoBehaviour {
    public Text text;
    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {

    }
}
