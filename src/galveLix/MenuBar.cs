/*
 * Slides a bar's content layout between hidden (y = -164) and shown (y = 0) along an eased curve,
 * deactivating the object once it is fully hidden. It dispatches "change" when the player taps or
 * clicks outside any UI element. show and hide only set the direction; Update does the movement.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using branoren;

namespace galveLix
{
    public class MenuBar : MonoBehaviourDispatcher
    {
        protected Transform layoutTransform;

        /// <summary>
        /// Progress rate per second, +2.5 or -2.5, so a full slide in or out takes 0.4 s of
        /// progress.
        /// </summary>
        private float _lerpMovementIncrement;
        private float _lerpMovement;
        protected float _delay;

        /// <summary>
        /// activeSelf stays true while the bar slides out, so it counts as visible until Update
        /// deactivates it at the bottom.
        /// </summary>
        public bool isVisible
        {
            get { return gameObject.activeSelf; }
        }

        public void hide()
        {
            _lerpMovementIncrement = -2.5f;
        }

        /// <summary>
        /// The delay counts down in Update before movement or click handling resumes.
        /// </summary>
        public virtual void show(float delay = 0f)
        {
            _lerpMovementIncrement = 2.5f;
            _delay = delay;

            gameObject.SetActive(true);
        }

        /// <summary>
        /// Each enable snaps the layout to -164, so the bar always slides in from below.
        /// </summary>
        public virtual void OnEnable()
        {
            layoutTransform = transform.FindChild("ContentLayout");

            Vector3 localPosition = layoutTransform.localPosition;
            localPosition.y = -164f;
            layoutTransform.localPosition = localPosition;
        }

        /// <summary>
        /// Uses touches on Android and iOS and the mouse elsewhere. Presses over UI are skipped,
        /// and each accepted press dispatches "change" once invalidateEvent agrees.
        /// </summary>
        private void updateClickEvents()
        {
            if (ScreenOverlay.instance.objectEnabled)
            {
                return;
            }

            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                for (int i = 0; i < Input.touchCount; ++i)
                {
                    Touch touch = Input.GetTouch(i);
                    if (touch.phase == TouchPhase.Began)
                    {
                        if (EventSystem.current.IsPointerOverGameObject(touch.fingerId))
                        {
                            continue;
                        }

                        if (!MenuPanel.invalidateEvent())
                        {
                            return;
                        }

                        dispatchEvent(new CustomEvent("change"));
                    }
                }
            }
            else if (Input.GetMouseButtonDown(0))
            {
                if (EventSystem.current.IsPointerOverGameObject())
                {
                    return;
                }

                if (!MenuPanel.invalidateEvent())
                {
                    return;
                }

                dispatchEvent(new CustomEvent("change"));
            }
        }

        public void Update()
        {
            if (_delay > 0)
            {
                _delay -= Time.deltaTime;

                return;
            }

            // Progress stays clamped to 0–1. At 60 fps it moves about 0.042 per frame.
            _lerpMovement = Mathf.Clamp01(_lerpMovement + _lerpMovementIncrement * Time.deltaTime);

            float easeShow = LerpEase.easeOutBack(_lerpMovement);

            Vector3 localPosition = layoutTransform.localPosition;

            // Eased progress 0 maps to -164 and 1 to 0; once the target is exactly -164 the bar
            // deactivates.
            localPosition.y = -164f * (1 - easeShow);

            if (localPosition.y == -164f)
            {
                gameObject.SetActive(false);
            }

            // The layout moves toward the target by 12 × deltaTime each frame, so the actual
            // position trails the eased target.
            layoutTransform.localPosition = Vector3.Lerp(layoutTransform.localPosition, localPosition, 12f * Time.deltaTime);

            updateClickEvents();
        }
    }
}
