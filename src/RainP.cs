/*
 * Moves a drop down by speed units per second, or for snow drifts it diagonally (0.3×speed
 * sideways, 0.5×speed down), and destroys it below y = -5.
 */
using UnityEngine;

public class RainP : MonoBehaviour {

    public bool isSnow;
    public float speed = 4;

    void Update()
    {
        if (isSnow)
        transform.position -= new Vector3(0.3f*speed * Time.deltaTime, 0.5f*speed * Time.deltaTime, 0);
        else
            transform.position -= new Vector3(0, speed * Time.deltaTime, 0);
        if (transform.position.y < -5)
            Destroy(gameObject);
    }
}
