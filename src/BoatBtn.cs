/*
 * Hides its Image by scaling it to zero on Awake; Boat shows it, and SkipBoat makes the last
 * registered boat let the player off.
 */
using UnityEngine;

public class BoatBtn : MonoBehaviour {

    public GameObject boat;

    void Awake()
    {
        GetComponent<UnityEngine.UI.Image>().transform.localScale = Vector3.zero;
    }

    public void SkipBoat()
    {
        if (boat != null)
        boat.GetComponent<Boat>().SetInBoatFalse();
    }
}
