/*
 * Every timer seconds toggles the particle system between playing and stopped, then picks the next
 * interval: 20 to 60 seconds while the Rain component is on, otherwise 60 to 240.
 */
using UnityEngine;

public class RandomRain : MonoBehaviour {

    Rain rain;
    public ParticleSystem ps;

    public float timer = 60;
    float t;

    void Awake()
    {
        rain = GetComponent<Rain>();
    }

	
	void Update () {

        t = t + Time.deltaTime;
        if (t > timer)
        {
            t = 0;

            if (ps.isPaused || ps.isStopped)
                ps.Play();
            else
                ps.Stop();

            if (rain.on)
                timer = Random.Range(20f, 60f);
            else
                timer = Random.Range(60f, 240f);
        }
	
	}
}
