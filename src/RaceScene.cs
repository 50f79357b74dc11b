/*
 * Holds the player's car and sets instance to itself in Awake, so the last one to wake is the one
 * published.
 */
using UnityEngine;

public class RaceScene : MonoBehaviour
{
    public static RaceScene instance;

    public CarEngine playerCarEngine;

    private void Awake()
    {
        instance = this;
    }
}
