/*
 * Floats a note up and down with a sine coroutine, lets the player drag it in a plane at
 * floatingFirstPosition's depth, and eases it back inside x and y limits each frame. korutinka is
 * the one handle for the bobbing: hover, pressing and the limit checks stop it, and DragThePapir
 * restarts it whenever it is null and no drag is active. A limit check stops it without clearing
 * the handle, so bobbing stays off until a hover exit or press clears it. Pressing scales the note
 * to squishAmount with DOTween and release springs it back to 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Papir : MonoBehaviour, IInteractable
{
    public float squishAmount;
    /// <summary>
    /// Bobbing uses sin(elapsedTime * frequency) * intensity: frequency 2 and intensity 0.1 swing
    /// 0.1 above and below the centre with a period of about 3.14 seconds.
    /// </summary>
    public float frequency;
    public float intensity;
    public float floatingRotationIntensity;
    public float movementSpeed;
    Coroutine korutinka;

    /// <summary>
    /// Centre of the bobbing, captured each time AnimatePapir starts, so a restart centres on the
    /// note's current position.
    /// </summary>
    Vector3 floatingPosition;

    float elapsedTime;

    /// <summary>
    /// Only its z is used: dragged positions are pinned to that depth.
    /// </summary>
    public Transform floatingFirstPosition;

    [Header("Movement limits")]
    public float easingTime;
    /// <summary>
    /// Symmetric bound: x is eased back inside -xMovementLimit to xMovementLimit.
    /// </summary>
    public float xMovementLimit;
    /// <summary>
    /// y is the upper height bound and x the lower one.
    /// </summary>
    public Vector2 yMovementLimit;

    bool dragging;

    /// <summary>
    /// Set on press: the note's screen depth and its world offset from the cursor, so the note
    /// keeps its grab point instead of jumping to the cursor.
    /// </summary>
    Vector3 screenPoint;
    Vector3 offset;

    bool moving;
    void Start()
    {
        korutinka = StartCoroutine(AnimatePapir());
    }

    private void OnDestroy()
    {
        StopCoroutine(korutinka);
    }

    /// <summary>
    /// Limits run before the drag, so while dragging the cursor position set afterwards replaces
    /// the eased one and the limits take hold once the note is released.
    /// </summary>
    void Update()
    {
        CheckPapirPosition();
        DragThePapir();
    }

    /// <summary>
    /// Only y is written, leaving x and z to dragging and the limit checks; it runs until stopped.
    /// </summary>
    private IEnumerator AnimatePapir()
    {
        floatingPosition = transform.position;
        elapsedTime = 0f;
        while (true)
        {
            elapsedTime += Time.deltaTime;
            float newY = floatingPosition.y + Mathf.Sin(elapsedTime * frequency) * intensity;
            transform.position = new Vector3(transform.position.x, newY, transform.position.z);

            yield return null;
        }
    }

    void DragThePapir()
    {
        if (dragging)
        {
            // track mouse position.
            Vector3 curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);

            // convert screen position to world position with offset changes.
            Vector3 curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint) + offset;

            // It will update target gameobject's current postion.
            curPosition.z = floatingFirstPosition.position.z;

            transform.position = curPosition;
        }
        else
        {
            // Restarts the bobbing once a press has cleared the handle, around where the note was
            // dropped.
            if(korutinka == null)
            {
                korutinka = StartCoroutine(AnimatePapir());

            }
        }
    }
    /// <summary>
    /// Carried between frames so SmoothDamp can ease over several frames; both x limits share one
    /// and both y limits the other.
    /// </summary>
    private Vector3 velocity = Vector3.zero;
    private Vector3 velocityY = Vector3.zero;

    /// <summary>
    /// Each axis is checked separately, with its own velocity, so SmoothDamp on two axes in one
    /// frame does not interfere.
    /// </summary>
    private void CheckPapirPosition()
    {
        if (transform.position.x > xMovementLimit)
        {

            if(korutinka != null)
            {
                StopCoroutine(korutinka);
            }
            Vector3 limit = new Vector3(xMovementLimit, transform.position.y, transform.position.z);
            transform.position = Vector3.SmoothDamp(transform.position, limit, ref velocity, easingTime);
        }
        if(transform.position.x < -xMovementLimit)
        {

            if(korutinka != null)
            {
                StopCoroutine(korutinka);
            }
            Vector3 limit = new Vector3(-xMovementLimit, transform.position.y, transform.position.z);
            transform.position = Vector3.SmoothDamp(transform.position, limit, ref velocity, easingTime);
        }
        if (transform.position.y > yMovementLimit.y)
        {

            if(korutinka != null)
            {
                StopCoroutine(korutinka);
            }
            Vector3 limit = new Vector3(transform.position.x, yMovementLimit.y, transform.position.z); 
            transform.position = Vector3.SmoothDamp(transform.position, limit, ref velocityY, easingTime);
        }
        if(transform.position.y < yMovementLimit.x)
        {

            if(korutinka != null)
            {
                StopCoroutine(korutinka);
            }
            Vector3 limit = new Vector3(transform.position.x, yMovementLimit.x, transform.position.z); 
            transform.position = Vector3.SmoothDamp(transform.position, limit, ref velocityY, easingTime);
        }
    }

    /// <summary>
    /// Stops the bobbing but keeps the handle, so it stays paused while the pointer is over the
    /// note.
    /// </summary>
    public void OnMouseEnter()
    {
        StopCoroutine(korutinka);
       
    }

    public void OnMouseExit()
    {
        // Cleared so that DragThePapir starts the bobbing paused on enter again.
        if(korutinka != null)
        {
            StopCoroutine(korutinka);
            korutinka = null;
        }
    }

    public void OnMouseDown()
    {
        if (!dragging)
        {
            if(korutinka != null)
            {
                StopCoroutine(korutinka);
                // Cleared so that after release DragThePapir starts the bobbing again.
                korutinka = null;

            }
            transform.DOScale(new Vector3(squishAmount, squishAmount, squishAmount), 0.5f);
            dragging = true;

            // The offset is taken at the note's own screen depth, so later ScreenToWorldPoint
            // calls with the same z map the cursor into that plane.
            screenPoint = Camera.main.WorldToScreenPoint(transform.position);

            offset = transform.position -
                    Camera.main.ScreenToWorldPoint(
                        new Vector3(Input.mousePosition.x,
                                    Input.mousePosition.y,
                                    screenPoint.z));
        }
    }

    public void OnMouseUp()
    {

        dragging = false;
        // OutBack overshoots 1 briefly before settling.
        transform.DOScale(new Vector3(1, 1, 1), 0.5f).SetEase(Ease.OutBack);
    }


}
