/*
 * Bobs the camera up and down around its starting local position with a sine wave. MoveInCamera
 * pulls it back by moveInDistance along world z and tweens it toward that position. Bobbing
 * resumes only when the tween completes.
 */
using DG.Tweening;
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
    public float moveInTime;
    public float moveInDistance;
    public float bobbingAmount = 0.1f;  
    public float bobbingSpeed = 1f;     

    Vector3 originalPosition;
    float timer = 0f;
    bool movingUpDown;

    
    void Start() => originalPosition = transform.localPosition;

    void Update()
    {
        if (movingUpDown) MoveUpDown();   
    }


    public void MoveInCamera()
    {
        movingUpDown = false;

        var fromPos = new Vector3(transform.position.x, transform.position.y, transform.position.z - moveInDistance);
        transform.position = fromPos;

        transform.DOMove(originalPosition, moveInTime).onComplete += MoveUpDownAgain;
    }

    void MoveUpDown()
    {
        timer += Time.deltaTime * bobbingSpeed;

        // With bobbingSpeed 1, one full bob takes 2π, about 6.28 seconds, and swings bobbingAmount
        // above and below the start height.
        float newYPos = Mathf.Sin(timer) * bobbingAmount;

        Vector3 newPos = originalPosition + new Vector3(0f, newYPos, 0f);
        transform.localPosition = newPos;
    }

    void MoveUpDownAgain() => movingUpDown = true;
}
