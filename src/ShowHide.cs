/*
 * Each frame, shows both buttons if any object in menu is active and hides them otherwise.
 * activeSelf is checked first, so SetActive is called only when the state actually changes.
 */
using UnityEngine;

public class ShowHide : MonoBehaviour {

    public GameObject[] menu;

    public GameObject btn1;
    public GameObject btn2;

    bool menuOpen;

    void Update()
    {
        menuOpen = false;
        foreach (GameObject g in menu)
        {
            if (g.activeSelf == true)
                menuOpen = true;
        }

        if (menuOpen)
        {
            if (btn1.activeSelf == false)
            btn1.SetActive(true);
            if (btn2.activeSelf == false)
                btn2.SetActive(true);
        }
        else
        {
            if (btn1.activeSelf == true)
                btn1.SetActive(false);
            if (btn2.activeSelf == true)
                btn2.SetActive(false);
        }
    }
}
