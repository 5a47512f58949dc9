/*
 * Slides a promotion button into view and pulses its icon once the handler reports a loaded ad; a
 * click opens the store page. OnEnable subscribes to the handler's success event and the
 * session-count event, then places the button according to the handler's current state. A success
 * with a texture swaps the icon sprite, slides the button to endPosition over half a second and
 * starts an endless pulse. A session-count change puts the button back and stops every coroutine,
 * the pulse included.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace DalraVo.Crosspromotion
{
    public class CrossPromotionButton : MonoBehaviour
    {
        [SerializeField]
        private Button button;
        [SerializeField]
        private Image appIcon;

        private RectTransform buttonRect;
        private bool loaded;

        private Vector2 startPosition;
        private Vector2 endPosition;

        /// <summary>
        /// Shared yield instructions, reused on every wait instead of allocating new ones each
        /// time.
        /// </summary>
        private WaitForSeconds wfs = new WaitForSeconds(10f);
        private WaitForEndOfFrame wfef = new WaitForEndOfFrame();

        private void Awake()
        {
            buttonRect = (RectTransform)button.transform;

            startPosition = buttonRect.anchoredPosition;
            // Only x changes: the button slides horizontally to x = 22 and keeps its designed y.
            endPosition = new Vector2(22, buttonRect.anchoredPosition.y);
        }

        private void OnEnable()
        {
            CrossPromotionHandler.OnCrossPromotionSuccess += CrossPromotionHandler_OnCrossPromotionSuccess;
            Utils.OnSessionCountChanged += OnSessionCountChanged;

            // With no handler or no loaded ad the button stays at its start position. A loaded ad
            // not yet shown is applied as a fresh success, while one already shown jumps straight
            // to the end position and resumes pulsing.
            if (CrossPromotionHandler.Instance != null)
            {
                if (CrossPromotionHandler.Instance.IsAdLoaded())
                {
                    if (!CrossPromotionHandler.Instance.IsAdShowed())
                    {
                        buttonRect.anchoredPosition = startPosition;
                        CrossPromotionHandler_OnCrossPromotionSuccess(CrossPromotionHandler.Instance.GetAdTexture());
                    }
                    else
                    {
                        buttonRect.anchoredPosition = endPosition;
                        StartCoroutine(ScaleUpDown());
                    }
                }
                else
                {
                    buttonRect.anchoredPosition = startPosition;
                }
            }
            else
            {
                buttonRect.anchoredPosition = startPosition;
            }
        }

        private void OnDisable()
        {
            CrossPromotionHandler.OnCrossPromotionSuccess -= CrossPromotionHandler_OnCrossPromotionSuccess;
            Utils.OnSessionCountChanged -= OnSessionCountChanged;
        }

        private void Start()
        {
            // The handler is looked up on each click, since it may not exist yet when this starts.
            button.onClick.AddListener(() => CrossPromotionHandler.Instance.ShowStorePage());
        }

        private void CrossPromotionHandler_OnCrossPromotionSuccess(Texture2D resultTexture)
        {
            if (resultTexture != null)
            {
                // Frees the previous icon's texture only when a different one replaces it; the
                // same texture is kept because the new sprite still uses it.
                if (appIcon.sprite != null && appIcon.sprite.texture != null && appIcon.sprite.texture != resultTexture)
                {
                    Destroy(appIcon.sprite.texture);
                }

                // The rect covers the whole texture with the pivot at Vector2.zero, e.g. a 128x128
                // texture gives Rect(0, 0, 128, 128).
                appIcon.sprite = Sprite.Create(resultTexture, new Rect(0, 0, resultTexture.width, resultTexture.height), Vector2.zero);

                StartCoroutine(MoveOverSeconds(endPosition, 0.5f));
                StartCoroutine(ScaleUpDown());
            }
            else
            {
                buttonRect.anchoredPosition = startPosition;
            }
        }

        private void OnSessionCountChanged()
        {
            buttonRect.anchoredPosition = startPosition;
            // Stops both the slide and the pulse loop; the icon's scale stays wherever the pulse
            // was stopped.
            StopAllCoroutines();
        }

        /// <summary>
        /// Loops until stopped. Each cycle waits 10 seconds, grows the icon to 1.1 over 0.3 s, then
        /// shrinks it back to 1 over 0.3 s, each step waiting for the one before to finish.
        /// </summary>
        private IEnumerator ScaleUpDown()
        {
            while (true)
            {
                yield return wfs;
                yield return StartCoroutine(ScaleOverSeconds(1.1f, 0.3f));
                yield return StartCoroutine(ScaleOverSeconds(1f, 0.3f));
            }
        }
        private IEnumerator ScaleOverSeconds(float end, float seconds)
        {
            float elapsedTime = 0;
            float startingScale = appIcon.transform.localScale.x;
            float currentScale = 0;
            // Lerps by the elapsed fraction once per frame. The last frame can stop short of 1
            // (with 0.3 s and 0.016 s frames, t runs 0, 0.053, ...), so the assignment after the
            // loop pins the exact end scale.
            while (elapsedTime <= seconds)
            {
                currentScale = Mathf.Lerp(startingScale, end, (elapsedTime / seconds));
                appIcon.transform.localScale = Vector3.one * currentScale;

                elapsedTime += Time.deltaTime;
                yield return wfef;
            }
            appIcon.transform.localScale = Vector3.one * end;
        }

        private IEnumerator MoveOverSeconds(Vector2 end, float seconds)
        {
            float elapsedTime = 0;
            Vector2 startingPos = buttonRect.anchoredPosition;
            while (elapsedTime <= seconds)
            {
                // Same timing as ScaleOverSeconds, interpolating anchoredPosition from wherever
                // the button was when the move started.
                buttonRect.anchoredPosition = Vector2.Lerp(startingPos, end, (elapsedTime / seconds));

                elapsedTime += Time.deltaTime;
                yield return wfef;
            }
            buttonRect.anchoredPosition = end;
        }
    }
}
