/*
 * Drives a handset through four states from Update. HangedUp snaps it to its rest pose once.
 * Floating lets the user drag it and bobs and spins it, and it switches to an ear state when it
 * passes an X limit. The two ear states ease it onto a magnet transform and bob it more gently. A
 * click from rest or an ear tweens it up to the float height, and the state becomes Floating only
 * when that tween ends. One floating coroutine runs at a time, and floatingCoroutine holds its
 * handle; a new float starts only after that handle is cleared.
 */
using DG.Tweening;
using UnityEngine;

namespace fensavex
{
    public class Sluchatko : MonoBehaviour, IInteractable
    {
        [Header("States")]
        public State state;

        [Header("Hanged up state")]
        public Transform initialPositionHelp;

        [Header("Floating state")]
        public Transform floatingFirstPosition;
        public float waitTimeBeforeStartFloating;
        public float floatingRotationIntensity;
        public float floatingIntensity;
        public float floatingFrequency;

        [Header("Dragging state")]
        public float xMovementLimit;
        public Vector2 yMovementLimit;
        Vector3 screenPoint;
        bool isDragging;
        Vector3 offset;
        bool moving;
        bool sluchatkoReset;

        [Header("Near camera state")]
        private Transform magnet;
        public Transform magnetVlevo;
        public Transform magnetVpravo;
        public float easingTime;

        [Header("Floating state")]
        public float floatingIntensityNearPhone;
        public float floatingFrequencyNearPhone;
        bool rotatingAlready;

        Vector3 floatingPosition;
        Coroutine floatingCoroutine;
        Vector3 velocity = Vector3.zero;
        float elapsedTime;

        [Header("Audio")]
        public FMODUnity.StudioEventEmitter pickUpSound;
        void Update()
        {
            // Each state's behavior runs every frame, so the handlers below must tolerate repeated
            // calls.
            DetermineCoMaSluchatkoDelat();
        }

        void DetermineCoMaSluchatkoDelat()
        {
            switch (state)
            {
                case State.HangedUp:
                    ResetSluchatko();
                    break;
                case State.Floating:
                    // Clearing both flags on each Floating frame lets the next ear visit rotate
                    // again and the next hang-up reset again.
                    rotatingAlready = false;
                    sluchatkoReset = false;
                    // A state change made here takes effect next frame; the rest of this frame
                    // still drags and floats.
                    CheckSluchatkoPosition();
                    DragTheSluchatko();
                    FloatTheSluchatko(floatingIntensity, floatingFrequency, true);
                    break;
                case State.UchoVlevo:
                    magnet = magnetVlevo;
                    SluchatkoNaUcho();
                    FloatTheSluchatko(floatingIntensityNearPhone, floatingFrequencyNearPhone, false, true);
                    break;
                case State.UchoVpravo:
                    magnet = magnetVpravo;
                    SluchatkoNaUcho();
                    FloatTheSluchatko(floatingIntensityNearPhone, floatingFrequencyNearPhone, false, true);
                    break;
            }
        }

        void SluchatkoNaUcho()
        {
            // SmoothDamp shares the velocity field with the Y clamp, so easing carries on smoothly
            // across state changes.
            transform.position = Vector3.SmoothDamp(transform.position, magnet.position, ref velocity, easingTime);
            // The rotation tween starts once per ear visit; starting it every frame would keep
            // restarting it. The float still running from the floating state ends here too, so
            // the ear's own float starts.
            if (!rotatingAlready)
            {
                if (floatingCoroutine != null)
                {
                    StopCoroutine(floatingCoroutine);
                    floatingCoroutine = null;
                }
                transform.DOLocalRotate(magnet.rotation.eulerAngles, easingTime, RotateMode.FastBeyond360);
                rotatingAlready = true;
            }
        }

        /// <summary>
        /// Crossing +xMovementLimit picks UchoVpravo and crossing -xMovementLimit picks UchoVlevo.
        /// Y is eased back inside the yMovementLimit range, where x is the lower bound and y the
        /// upper.
        /// </summary>
        void CheckSluchatkoPosition()
        {
            if (transform.position.x > xMovementLimit)
            {
                state = State.UchoVpravo;
            }
            if (transform.position.x < -xMovementLimit)
            {
                state = State.UchoVlevo;
            }

            if (transform.position.y > yMovementLimit.y)
            {
                if (floatingCoroutine != null)
                {
                    StopCoroutine(floatingCoroutine);
                }
                // Only Y is pulled to the bound and X and Z are kept, so the handle eases back
                // over several frames instead of snapping.
                Vector3 transformPosition = new Vector3(transform.position.x, yMovementLimit.y, transform.position.z);
                transform.position = Vector3.SmoothDamp(transform.position, transformPosition, ref velocity, easingTime);
            }
            if (transform.position.y < yMovementLimit.x)
            {
                if (floatingCoroutine != null)
                {
                    StopCoroutine(floatingCoroutine);
                }
                Vector3 transformPosition = new Vector3(transform.position.x, yMovementLimit.x, transform.position.z);
                transform.position = Vector3.SmoothDamp(transform.position, transformPosition, ref velocity, easingTime);
            }
        }

        /// <summary>
        /// While dragging, the float is stopped and cleared so it cannot fight the cursor.
        /// Otherwise a float starts only if none is stored, so later calls with other settings have
        /// no effect until the handle is cleared.
        /// </summary>
        void FloatTheSluchatko(float intensity, float frequency, bool rotate, bool wait = false)
        {
            if (isDragging)
            {
                if (floatingCoroutine != null)
                {
                    StopCoroutine(floatingCoroutine);
                    floatingCoroutine = null;
                }
                return;
            }
            if (floatingCoroutine == null)
            {
                floatingCoroutine = StartCoroutine(FloatingMovement(intensity, frequency, rotate, wait));
            }
        }

        System.Collections.IEnumerator FloatingMovement(float intensity, float frequency, bool rotate = false, bool wait = false)
        {
            if (wait)
            {
                // Ear floats pass wait, so the handset can ease onto the magnet before bobbing
                // starts.
                yield return new WaitForSeconds(waitTimeBeforeStartFloating);
            }

            // The bob centers on the position at the moment the float begins, not on a fixed
            // point.
            floatingPosition = transform.position;
            elapsedTime = 0f;

            while (true)
            {
                elapsedTime += Time.deltaTime;

                // Example: with intensity 0.1 and frequency 2, at about 0.785 s the sine reaches
                // 1, so Y sits 0.1 above the base.
                float newY = floatingPosition.y + Mathf.Sin(elapsedTime * frequency) * intensity;

                transform.position = new Vector3(transform.position.x, newY, transform.position.z);

                if (rotate)
                {
                    // Spins at floatingRotationIntensity degrees per second around the local up
                    // axis.
                    transform.Rotate(Vector3.up * floatingRotationIntensity * Time.deltaTime);
                }
                yield return null;
            }
        }

        void DragTheSluchatko()
        {
            if (isDragging)
            {
                // The depth stays the one captured on mouse down, so the cursor maps onto a plane
                // at the handset's original distance.
                Vector3 curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
                Vector3 curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint) + offset;
                // Z is pinned to the float anchor's depth, so dragging moves only X and Y.
                curPosition.z = floatingFirstPosition.position.z;
                transform.position = curPosition;
            }
        }

        public void ResetSluchatko()
        {
            // The flag makes the hang-up run once, because HangedUp calls this every frame.
            if (sluchatkoReset) return;
            // Stopping all coroutines also ends a running float.
            StopAllCoroutines();
            state = State.HangedUp;
            sluchatkoReset = true;
            transform.position = initialPositionHelp.position;
            transform.rotation = initialPositionHelp.rotation;
            Debug.Log("sluchatko reset");
        }

        public void OnMouseEnter()
        {
        }

        public void OnMouseExit()
        {
        }

        public void OnMouseDown()
        {
            if (state == State.HangedUp)
            {
                // The pick-up sound plays only when lifting from rest, not when pulling back from
                // an ear.
                pickUpSound.Play();
            }
            if (state == State.HangedUp || state == State.UchoVlevo || state == State.UchoVpravo)
            {
                MoveToFloating();
                return;
            }
            if (state == State.Floating)
            {
                if (isDragging)
                {
                    return;
                }
                if (floatingCoroutine != null)
                {
                    // The float stops at grab so it does not keep pushing Y while the drag takes
                    // over.
                    StopCoroutine(floatingCoroutine);
                }
                isDragging = true;
                screenPoint = Camera.main.WorldToScreenPoint(transform.position);
                // The offset is the handset position minus the world point under the cursor.
                // Adding it back while dragging keeps the grabbed point under the mouse, so the
                // center does not jump to the cursor.
                offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));
                return;
            }
        }

        public void OnMouseUp()
        {
            isDragging = false;
        }

        void MoveToFloating()
        {
            // The flag ignores clicks while the lift tween runs, so tweens do not stack.
            if (moving) return;
            moving = true;
            if (floatingCoroutine != null)
            {
                StopCoroutine(floatingCoroutine);
            }
            // Only Y and Z go to the float anchor; X is kept, so a handset lifted from an ear
            // stays to that side.
            Vector3 transformPosition = new Vector3(transform.position.x, floatingFirstPosition.position.y, floatingFirstPosition.position.z);
            transform.DOMove(transformPosition, easingTime).SetEase(Ease.OutSine).onComplete += DoneMoving;
        }

        private void DoneMoving()
        {
            // The state turns Floating only when the tween ends; until then Update keeps running
            // the previous state. The float stopped on lifting is let go, so a new one starts.
            state = State.Floating;
            floatingCoroutine = null;
            isDragging = false;
            moving = false;
        }

        public enum State
        {
            HangedUp, Floating, UchoVlevo, UchoVpravo
        }
    }
}
