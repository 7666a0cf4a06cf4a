/*
 * Colors a ring according to the stage. In stages 0, 2, 3, 8 and 10 rings start black, and in all
 * others white. setColor(1), called when the player passes through, swaps to the opposite color.
 * setColor(0) restores the starting color.
 */
using UnityEngine;

public class Ring : MonoBehaviour
{
    private int stage;
    public int flg;

    // Use this for initialization
    void Start()
    {
        stage = GameObject.Find("GameController").GetComponent<GameController>().stage;
        // The base color and the emission color are always set together, so the glow matches the
        // visible color.
        if (stage == 0 || stage == 2 || stage == 3 || stage == 8 || stage == 10)
        {
            GetComponent<Renderer>().material.color = Color.black;
            GetComponent<Renderer>().material.SetColor("_EmissionColor", new Color(0, 0, 0));
        }
        else
        {
            GetComponent<Renderer>().material.color = Color.white;
            GetComponent<Renderer>().material.SetColor("_EmissionColor", new Color(1, 1, 1));
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void setColor(int state)
    {
        // The stage is read in Start, so setColor relies on Start having already run. Any state
        // other than 0 or 1 changes nothing.
        if (state == 1)
        {
            if (stage == 0 || stage == 2 || stage == 3 || stage == 8 || stage == 10)
            {
                GetComponent<Renderer>().material.SetColor("_EmissionColor", new Color(1, 1, 1));
                GetComponent<Renderer>().material.color = Color.white;
            }
            else
            {
                GetComponent<Renderer>().material.SetColor("_EmissionColor", new Color(0, 0, 0));
                GetComponent<Renderer>().material.color = Color.black;
            }
        }
        if (state == 0)
        {
            if (stage == 0 || stage == 2 || stage == 3 || stage == 8 || stage == 10)
            {
                GetComponent<Renderer>().material.SetColor("_EmissionColor", new Color(0, 0, 0));
                GetComponent<Renderer>().material.color = Color.black;
            }
            else
            {
                GetComponent<Renderer>().material.SetColor("_EmissionColor", new Color(1, 1, 1));
                GetComponent<Renderer>().material.color = Color.white;
            }
        }
    }

}
