/*
 * Serializable plain data holding one ItemType and six floats, with no behaviour.
 */
using UnityEngine;

[System.Serializable]
public class Build
{
    public ItemType it;
    public float x;
    public float y;
    public float z;
    public float a;
    public float b;
    public float c;
}
