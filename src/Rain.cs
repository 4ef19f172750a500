/*
 * While on, spawns rain particles every timer seconds around the camera and keeps the rain sound
 * at full volume; while off, it mutes the sound.
 */
using UnityEngine;

public class Rain : MonoBehaviour {

    public Transform trCamera;
    public bool on = true;
    public float range = 5;
    public Transform prnt;
    public GameObject prain;

    public AudioSource aus;

    public float timer = 0.25f;
    float t;

    GameObject g;
	
	void Update () {
	    if (on)
        {
            // Volume is changed only from exactly 0 or exactly 1, so any other value set elsewhere
            // is left alone.
            if (aus.volume == 0)
                aus.volume = 1;

            t = t + Time.deltaTime;
            if (t > timer)
            {
                t = 0;
                // Each tick makes two drops, 2 units above the camera, shifted by up to range on x
                // and z and turned to face the camera by yaw only.
                for (int i = 0; i < 2; i++)
                {
                    g = Instantiate(prain, trCamera.position + new Vector3(0, 2, 0), Quaternion.identity);
                    g.transform.parent = prnt;
                    g.transform.position += new Vector3(Random.Range(-range, range), 0, Random.Range(-range, range));
                    g.transform.LookAt(trCamera.position);
                    g.transform.rotation = Quaternion.Euler(0, g.transform.rotation.eulerAngles.y, 0);
                }
            }
        }
        else
        {
            if (aus.volume == 1)
                aus.volume = 0;
        }
	}
}
