/*
 * A MonoBehaviour with empty Start and Update; attaching it adds nothing.
 */
using UnityEngine;

public class MouseTarget : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
