/*
 * On a click, moves thingToMove to local y moveAmount and back over one second, shakes this object
 * slightly and plays its sound. Clicks are ignored while tween is set, until onComplete clears it.
 */
using DG.Tweening;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

public class VecNaPenizeMove : MonoBehaviour, IInteractable
{
    public GameObject thingToMove;
    public float moveAmount;
    StudioEventEmitter sound;

    Tween tween;

    void Start()
    {
        sound = GetComponent<StudioEventEmitter>();
    }
    public void OnMouseEnter()
    {
    }

    public void OnMouseExit()
    {
    }

    public void OnMouseDown()
    {
        MoveTheThing();
    }

    public void OnMouseUp()
    {
    }

    void MoveTheThing()
    {
        if (tween == null)
        {
            tween = thingToMove.transform.DOLocalMoveY(moveAmount, .5f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.InOutSine);
            tween.onComplete += ResetThing;
            gameObject.transform.DOShakeRotation(.3f, new Vector3(0.2f, 0f, 0f),10,90,true);
            sound.Play();
        }
    }

    void ResetThing()
    {
        // Runs after both yoyo loops, letting the next click start again.
        tween = null;
    }

}
