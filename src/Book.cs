/*
 * A clickable physics book. A click pushes it upward with an impulse and plays its sound. Hitting
 * a BookSoundTrigger object plays the sound only once timeSinceStart seconds of the level have
 * passed. Falling below y = -1 puts it back at resetTransform.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.Serialization;

public class Book : MonoBehaviour, IInteractable
{
    [FormerlySerializedAs("resetPosition")]
    public Transform resetTransform;
    public float bounceAmount = 3f;
    /// <summary> pockaj N sekund od startu a az potom prehraj zvuk pri dopade na zem </summary>
    public float timeSinceStart = 10f;

    Vector3 bounceDir;
    Rigidbody rb;
    bool bounce;

    FMODUnity.StudioEventEmitter emmiter;


    private void Start()
    {
        rb = GetComponent<Rigidbody>();
        emmiter = GetComponent<FMODUnity.StudioEventEmitter>();

        // The small random x part tilts each book's bounce slightly sideways. The direction is
        // fixed once in Start, so later changes to bounceAmount are not used.
        bounceDir = new(Random.Range(0.01f, 0.05f), bounceAmount, 0f);
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("BookSoundTrigger") && Time.timeSinceLevelLoad >= timeSinceStart) emmiter.Play();
    }

    private void DoTheBounce()
    {
        rb.AddForce(bounceDir, ForceMode.Impulse);
        if(!emmiter.IsPlaying()) emmiter.Play();
    }

    void Update()
    {
        if (transform.position.y <= -1f)
        {
            ResetPosition();
        }
    }

    private void ResetPosition()
    {
        float range = 0.3f;

        rb.velocity = Vector3.zero;
        // Zeroing velocity stops the fall from carrying over. A random spin of up to 0.3 on each
        // axis keeps resets from looking identical.
        rb.angularVelocity = new Vector3(Random.Range(-range, range), Random.Range(-range, range), Random.Range(-range, range));

        transform.position = resetTransform.position;
        transform.rotation = resetTransform.rotation;
    }

    public void OnMouseEnter(){}

    public void OnMouseExit(){}

    public void OnMouseDown()
    {
       DoTheBounce();

    }
    public void OnMouseUp() { }
}
