/*
 * Lets the player ride a boat. Entering the trigger while the cooldown timer is 0 boards the
 * player: footstep audio is muted, the player's gravity and head bob are turned off, the skip
 * button is shown and given this boat. FixedUpdate turns axis input into force and torque on the
 * boat, and Update pins the player just above it. SetInBoatFalse undoes the boarding and starts a
 * five-second cooldown.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class Boat : MonoBehaviour {


    public float timer;
    public float speed;
    public float speedRot;
    Rigidbody rb;
    public Transform pltr;

    public bool inBoat = false;
    public GameObject btn;

    AudioSource sndSteps;

    void Awake()
    {
        // These objects are found by name, so they must exist in the scene when the boat wakes.
        btn = GameObject.Find("btnBoatSkip");
        pltr = GameObject.Find("FPSController").transform;
        sndSteps = GameObject.Find("FPSController").GetComponent<AudioSource>();
        rb = GetComponent<Rigidbody>();
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Player"))
        {
            // The cooldown is exactly 0 only after Update has clamped it, so a player who just
            // left cannot reboard for about five seconds.
            if (timer == 0)
            {
                inBoat = true;
                sndSteps.volume = 0;
                pltr.GetComponent<Rigidbody>().useGravity = false;
                pltr.GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().m_UseHeadBob = false;
                btn.transform.localScale = Vector3.one;
                pltr.rotation = Quaternion.Euler(pltr.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, pltr.rotation.eulerAngles.z);
                btn.GetComponent<BoatBtn>().boat = gameObject;
            }
        }
    }

    public void SetInBoatFalse()
    {
        // Starts the reboarding cooldown that OnTriggerEnter checks.
        timer = 5;
        inBoat = false;
        pltr.GetComponent<Rigidbody>().useGravity = true;
        pltr.GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().m_UseHeadBob = true;
        btn.transform.localScale = Vector3.zero;
        sndSteps.volume = 1;
    }

    void FixedUpdate()
    {
        if(inBoat)
        {
            // Input weaker than 0.3 in either direction is ignored; stronger input also snaps the
            // player's yaw to the boat's yaw.
            if (Mathf.Abs(CrossPlatformInputManager.GetAxis("Vertical")) > 0.3f)
            {
                pltr.rotation = Quaternion.Euler(pltr.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, pltr.rotation.eulerAngles.z);
                rb.AddForce(transform.forward * speed * CrossPlatformInputManager.GetAxis("Vertical"));
            }
            if (Mathf.Abs(CrossPlatformInputManager.GetAxis("Horizontal")) > 0.3f)
            {
                pltr.rotation = Quaternion.Euler(pltr.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, pltr.rotation.eulerAngles.z);
                rb.AddTorque(transform.up * speedRot * CrossPlatformInputManager.GetAxis("Horizontal"));
            }
        }
    }

    void Update()
    {
        if (timer > 0)
        {
            timer -= Time.deltaTime;
        }
        else
        {
            timer = 0;
        }

        if(inBoat)
        {
            // Sets the player's position every frame to 0.3 units above the boat, which is why
            // gravity is turned off while boarded.
            pltr.position = transform.position + new Vector3(0, 0.3f, 0);
        }
    }
}
