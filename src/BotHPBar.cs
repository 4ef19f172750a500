/*
 * Keeps an enemy health bar facing the camera and scaled to the bot's remaining health, updating
 * only while its renderer is visible. References not set in the Inspector are found in Start.
 */
using UnityEngine;

public class BotHPBar : MonoBehaviour {

    public AnimalBotController bot;
    public Transform camTrf;
    public Renderer rend;

    public Transform redBar;
    public Transform whiteBar;
    public float percentage;

    void Start()
    {
        if (bot == null) bot = GetComponentInParent<AnimalBotController>();
        if (camTrf == null) camTrf = Camera.main.transform;
        if (rend == null) rend = GetComponentInChildren<Renderer>();
    }

    void Update()
    {
        if (rend.isVisible)
        {
            // The float cast avoids integer division: 7 of 10 gives 0.7, so the red bar is scaled
            // to 0.7 and the white bar to 0.3.
            percentage = (float)bot.healthCurrent / bot.healthMax;

            redBar.localScale = new Vector3(percentage, redBar.localScale.y, redBar.localScale.z);
            whiteBar.localScale = new Vector3(1 - percentage, redBar.localScale.y, redBar.localScale.z);

            transform.rotation = camTrf.rotation;
        }
    }
}
