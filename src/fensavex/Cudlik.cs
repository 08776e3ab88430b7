/*
 * Acts as a pressable button. A selection mesh grows in while the mouse is over it and shrinks
 * away otherwise, but only while the GameManager allows UI input and no press is running. A click
 * plays a squash of the button's X scale, reports cislo to the GameManager, and plays two sounds.
 * isInteractive is off from the start of the press until the tween ends, so all hover and click
 * handling is ignored meanwhile. isVisible records the last fade direction, so hover frames only
 * start a tween when the mesh is hidden.
 */
using DG.Tweening;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

namespace fensavex
{
    public class Cudlik : MonoBehaviour, IInteractable
    {
        public float howDeepTheButtonGoes = 0.006f;
        public GameManager.CudlikNumber cislo;
        [Header("Settings")]public MeshRenderer selectionMesh;
        private float fadeTime;

        private float originalScale;

        bool isInteractive = true;
        bool isVisible;

        Vector3 originalSelectionScale;
        Vector3 adjustedSelectionScale;

        StudioEventEmitter buttonSound;
        public StudioEventEmitter mechanicalSound;
        void Start()
        {
            originalSelectionScale = selectionMesh.transform.localScale;
            // The hidden size is 7 units smaller on each axis than the inspector size, and Start
            // tweens the mesh there so the selection begins hidden.
            adjustedSelectionScale = originalSelectionScale - new Vector3(7, 7, 7);

            // Start needs a DialSoundTag object in the scene that has a StudioEventEmitter; the
            // button sound is shared from there.
            buttonSound = FindObjectOfType<DialSoundTag>().GetComponent<StudioEventEmitter>();
            // This overwrites any emitter set in the inspector with the one on this object.
            mechanicalSound = GetComponent<StudioEventEmitter>();
            fadeTime = GameManager.Instance.uiFadeTime;
            selectionMesh.transform.DOScale(adjustedSelectionScale, 0.2f);
        }

        private void PerformClick()
        {
            GameManager.Instance.RegisterCudlik(cislo);
            buttonSound.Play();
            mechanicalSound.Play();
        }

        private void ClickAnimation()
        {
            // The current X scale is read fresh on each press. This is safe because a new press
            // cannot start until the previous yoyo has returned it.
            originalScale = gameObject.transform.localScale.x;
            isInteractive = false;
            // Example: with X scale 1 and depth 0.006, X goes to 0.994 and back. Two yoyo loops
            // take 2 × fadeTime in total.
            transform.DOScaleX(originalScale - howDeepTheButtonGoes, fadeTime)
                    .SetLoops(2, LoopType.Yoyo)
                    .SetEase(Ease.InOutBounce)
                    .onComplete += OnButtonFinished;
            // The selection shrinks as soon as the press starts, because hover calls stay blocked
            // until the press ends.
            FadeUI(false);
        }

        void OnButtonFinished()
        {
            isInteractive = true;
        }

        void FadeUI(bool appear)
        {
            // The flag is set before the null check, so it tracks the request even when there is
            // no mesh.
            isVisible = appear;
            if (selectionMesh == null) return;
            if (appear)
                selectionMesh.transform.DOScale(originalSelectionScale, fadeTime);
            else
                selectionMesh.transform.DOScale(adjustedSelectionScale, fadeTime);
        }

        public void OnMouseEnter()
        {
            if (!GameManager.Instance.uiInteractive)
            {
                FadeUI(false);
                return;
            }
            if (!isInteractive)
            {
                FadeUI(false);
                return;
            }
            FadeUI(true);
        }

        public void OnMouseExit()
        {
            if (!GameManager.Instance.uiInteractive)
            {
                return;
            }
            if (!isInteractive)
            {
                return;
            }
            FadeUI(false);
        }

        public void OnMouseOver()
        {
            if (!GameManager.Instance.uiInteractive)
            {
                FadeUI(false);
                return;
            }
            if (!isInteractive)
            {
                FadeUI(false);
                return;
            }
            // This runs every hover frame. The guard avoids restarting the grow tween while it is
            // already shown, and re-shows the selection after a press ends under a still cursor.
            if (!isVisible)
            {
                FadeUI(true);
            }
        }

        public void OnMouseDown()
        {
            if (!GameManager.Instance.uiInteractive)
            {
                return;
            }
            if (!isInteractive)
            {
                return;
            }
            // The animation runs first, so isInteractive is already false when the click is
            // registered and the sounds play.
            ClickAnimation();
            PerformClick();
        }

        public void OnMouseUp()
        {
            if (!GameManager.Instance.uiInteractive)
            {
                return;
            }
        }
    }
}
