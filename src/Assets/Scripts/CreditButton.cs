/*
 * On the Opening scene this loads Credits. Elsewhere it returns to Opening, and a developer tap
 * count of exactly 10 first marks stage 10 cleared, while exactly 20 first erases every
 * PlayerPrefs value.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CreditButton : MonoBehaviour {

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void OnClick()
    {
        if(SceneManager.GetActiveScene().name == "Opening")
        {
            SceneManager.LoadScene("Credits");
        } else
        {
            if(Data.developer == 10)
            {
                PlayerPrefs.SetInt("ClearedStage", 10);
            }
            if (Data.developer == 20)
            {
                PlayerPrefs.DeleteAll();
            }
            SceneManager.LoadScene("Opening");
        }
    }
}
