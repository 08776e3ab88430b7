using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Light))]
public class FlickeringLight : MonoBehaviour
{
    [Tooltip("Minimum random light intensity")]
    public float minIntensity = 0f;

    [Tooltip("Maximum random light intensity")]
    public float maxIntensity = 1f;

    
    [Tooltip("How much to smooth out the randomness; lower values = sparks, higher = lantern")]
    [Range(1, 50)]
    public int smoothing = 5;

    /// <summary>
    /// Rolled once per frame, so the start rate depends on frame rate. At 0.01 and 60 fps, about
    /// 0.6 bursts start per second while idle.
    /// </summary>
    [Range(0.0001f, 0.1f)]
    public float flickerProbability;

    // Continuous average calculation via FIFO queue
    // Saves you adding up the values every time
    private Light flickerLight;
    /// <summary>
    /// Set while a burst runs, so bursts never overlap.
    /// </summary>
    public bool flickering;
    private Queue<float> smoothQueue;
    private float lastSum = 0;

    /// <summary>
    /// 
    /// Reset the randomness and start again. You usually don't need to call
    /// this; deactivating/reactivating is usually fine but if you want a strict
    /// restart you can do.
    /// 
    /// </summary>
    public void Reset()
    {
        // The editor sends Reset before Start has created the queue.
        smoothQueue?.Clear();
        lastSum = 0;
    }

    void Start()
    {
        smoothQueue = new Queue<float>(smoothing);
        flickerLight = GetComponent<Light>();
    }

    private void Update()
    {
        if(Random.value <= flickerProbability && flickering == false) 
        {
            flickering = true;
            // A burst lasts 0.2 to 2 s. Afterwards intensity stays at its last flickered value.
            float duration = Random.Range(.2f,2f);

            StartCoroutine(FlickerForDuration(duration));
        }
    }

    IEnumerator FlickerForDuration(float duration)
    {
        while(duration >= 0)
        {
            Flicker();
            duration -= Time.deltaTime;
            yield return null;
        }

        flickering = false;
    }

    private void OnDisable()
    {
        // Deactivating stops the burst before it clears the flag, so it is cleared here.
        flickering = false;
    }
    

    /// <summary>
    /// Intensity is the mean of the last smoothing samples, with lastSum as the running total. With
    /// smoothing 5 and samples 0.2, 0.4, 0.6, 0.8, 1.0, intensity is 0.6.
    /// </summary>
    void Flicker()
    {
        // pop off an item if too big
        while (smoothQueue.Count >= smoothing)
        {
            lastSum -= smoothQueue.Dequeue();
        }

        // Generate random new item, calculate new average
        float newVal = Random.Range(minIntensity, maxIntensity);
        // Count is at least 1 after this, so the average never divides by zero.
        smoothQueue.Enqueue(newVal);
        lastSum += newVal;

        // Calculate new smoothed average
        flickerLight.intensity = lastSum / smoothQueue.Count;
    }
}
