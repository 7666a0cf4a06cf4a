using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DeveloperButton : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        // The press count restarts whenever a scene with this button loads.
        Data.developer = 0;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnClick()
    {
        Data.developer++;
    }
}
