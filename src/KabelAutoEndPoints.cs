/*
 * Keeps a Bezier cable path's first and last anchors on the origin and target transforms,
 * converting their world positions into this object's local space. It runs in the editor, and in
 * play mode only when runInPlayMode is set.
 */
using UnityEngine;
using PathCreation;

[ExecuteInEditMode]
public class KabelAutoEndPoints : MonoBehaviour
{
    public Transform origin;
    public Transform target;
    public bool runInPlayMode = false;
    public PathCreator pathCreator;

    // Update is called once per frame
    void Update()
    {
        if (runInPlayMode || (!Application.isPlaying && pathCreator)) 
        {
            if (origin)
            {
                pathCreator.bezierPath.SetPoint(0, transform.InverseTransformPoint(origin.position));
            }
            if (target)
            {
                pathCreator.bezierPath.SetPoint(pathCreator.bezierPath.NumPoints - 1, transform.InverseTransformPoint(target.position));
            }
        }
    }
}
