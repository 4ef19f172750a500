using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps count bots of its animal at this point; AnimalBotController takes a bot off bots and Bots
/// when it is removed, which lets this point spawn again.
/// </summary>
public class SpawnAnimalBot : MonoBehaviour
{
    public static List<GameObject> Bots = new List<GameObject>();

    public GameObject animal;
    public int count = 3;
    public List<GameObject> bots = new List<GameObject>();

    void Update()
    {
        if (bots.Count < count)
        {
            GameObject g = Instantiate(animal, transform.position, transform.rotation);
            g.GetComponent<AnimalBotController>().parentSpawnPoint = this;
            bots.Add(g);
            Bots.Add(g);
        }
    }
}
