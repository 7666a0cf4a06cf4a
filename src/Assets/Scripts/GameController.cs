using UnityEngine;

/// <summary>
/// Layout sets stage before any script's Awake or Start runs.
/// </summary>
public class GameController : MonoBehaviour {

    // the stage of the loaded scene (Config is 0), set in each scene
    public int stage;

}
