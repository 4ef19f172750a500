/*
 * Runs a day-night cycle by rolling this transform's z angle stime from 0 to 360 at speed degrees
 * per second. A brightness factor derived from that angle sets the sun's intensity, its colour,
 * the ambient light and the skybox exposure.
 */
using UnityEngine;

public class DayNightSurvival : MonoBehaviour {

    private float stime;
	public Light sun;
    public Color colorDay = Color.white;
    public Color colorNight = Color.black;
    private Color sunColor;
    public Color colorAmbDay = Color.white;
    public Color colorAmbNight = Color.black;
	private float rx;
	private float ry;
    public float speed = 10;
    private Color ambColor;
    public float time = 1;
    public Material skybox;

	void Awake () {
		rx = transform.rotation.eulerAngles.x;
		ry = transform.rotation.eulerAngles.y;
	}

    public void AddTime(float tm)
    {
        // The argument is a fraction of a full cycle: 0.5 adds 180 degrees. One lap is subtracted
        // when the sum passes 360.
        stime += tm*360;
        if (stime > 360)
        {
            stime -= 360;
        }
    }

    void Update() {
		stime = stime + Time.deltaTime * speed;
		if (stime > 360) {
			// The wrap resets to 0 instead of carrying the extra degrees over.
			stime = 0;
		}
		transform.rotation = Quaternion.Euler(rx, ry, stime);

        // The factor is 1 at 0 and at 360 degrees and 0 at 180; at 90 degrees it is 0.5, so the
        // colours are an even blend of day and night.
        time = Mathf.Abs((stime - 180) / 180);
        sun.intensity = time;

        sunColor = colorDay * time + colorNight * (1 - time);
        sun.color = sunColor;

        ambColor = colorAmbDay * time + colorAmbNight * (1 - time);
        RenderSettings.ambientLight = ambColor;

        skybox.SetFloat("_Exposure", 0.9f*time);
    }
}
