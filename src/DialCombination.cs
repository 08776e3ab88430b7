/*
 * Serializable record pairing a nine-button sequence with the event ID GameManager switches to
 * when it is dialed, limited to activeDay unless activeAllTheTime is set.
 */
using UnityEngine;

[System.Serializable]
public class DialCombination
{
    public string name;
    public bool activeAllTheTime;
    public GameManager.Den activeDay;
    public int changeToEventIfDialed;
    public string displayOnTheDisplay;
    public GameManager.CudlikNumber[] numberCombination = new GameManager.CudlikNumber[9];

}
