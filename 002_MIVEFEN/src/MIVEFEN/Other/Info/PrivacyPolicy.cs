/*
 * Shows a privacy policy panel until a PlayerPrefs flag records that it was closed; once the flag
 * is set, Awake or Show closes the panel at once. Show first checks connectivity with one web
 * request, then downloads the policy text and splits it on blank lines into paragraph prefabs
 * under contentRect. After that, Update keeps a window of paragraphs active between currentMin and
 * currentMax, swapping one in and one out when the content is dragged past half its height and
 * shifting the anchor to match. The static onShow and onClosed events let other scripts react, and
 * the Back key closes the panel.
 */
using System;
using System.Collections;
using MIVEFEN.ExtendedInput;
using UnityEngine;
using UnityEngine.UI;


namespace MIVEFEN.Other.Info
{
    public class PrivacyPolicy : MonoBehaviour
    {

        [Header("Version 1.2.1")]
        [Header("Privacy policy plugin By Example Studio")]
        [Space(30)]

        public bool persistent;

        /// <summary>
        /// Stays false until ParseData has built the paragraphs; Update skips paging before then,
        /// while paragraphsObjs and sizes are still null.
        /// </summary>
        bool doneGenerating = false;

        string textErrorConnection = "No internet connection.";
        string textErrorUnexpected = "Unexpected error occurred.";

        string url = "http://marketing.studio.example/privacy_policy.txt";
        /// <summary>
        /// PlayerPrefs key for the closed flag; a stored nonzero int means the panel was closed
        /// before.
        /// </summary>
        string playerPrefsMarker = "smigielko";

        public Text initialTextObject;
        public Text errorTextObject;
        public Button startButton;
        public Scrollbar progressBar;
        public RectTransform contentRect;

        public StoppableScroll stoppableScroll;

        public GameObject paragraphPrefab;

        public Scrollbar scroll;
        float sumHeight;

        public Vector2 scrollRectSize;
        public Vector2 scrollrectPosition;

        /// <summary>
        /// One RectTransform per paragraph in text order; Update activates and deactivates entries
        /// by currentMin and currentMax.
        /// </summary>
        RectTransform[] paragraphsObjs;
        /// <summary>
        /// Heights taken from each paragraph's sizeDelta.y right after a forced canvas update;
        /// Update uses them to offset the content when paragraphs swap.
        /// </summary>
        public float[] sizes;

        /// <summary>
        /// ParseData leaves paragraphs 0 to 3 active, and these serialized values decide where
        /// paging starts.
        /// </summary>
        public int currentMin;
        public int currentMax;


        /// <summary>
        /// Static, so subscribers hear every instance and must unsubscribe themselves.
        /// </summary>
        public static event Action<bool> onClosed;
        public static event Action<bool> onShow;

        private void Awake()
        {
            if (persistent)
            {
                DontDestroyOnLoad(gameObject);
            }

            // Closing here also raises onClosed, so listeners waiting on it still proceed when the
            // policy was already closed.
            if (CheckPrefs())
            {
                Close();
                return;
            }
        }

        /// <summary>
        /// Manual close window.
        /// Invokes event onClosed.
        /// At the end destroy object.
        /// </summary>
        public void Close()
        {
            if (onClosed != null)
            {
                onClosed(true);
            }
            // Setting the flag before Destroy makes every later instance close in Awake.
            SetPrefs();
            Destroy(gameObject);
        }

        /// <summary>
        /// Invoke event onShow.
        /// Then show window.
        /// </summary>
        public void Show()
        {
            if (onShow != null)
            {
                onShow(true);
            }

            if (CheckPrefs())
            {
                Close();
                return;
            }

            // Hides the start button while the connection check and download run.
            startButton.gameObject.SetActive(false);

            // Only a successful probe leads to DownloadData; otherwise the connection error text
            // replaces the initial text.
            StartCoroutine(CheckConnection(delegate (bool connection)
            {
                if (connection)
                {
                    DownloadData();
                }
                else
                {
                    errorTextObject.gameObject.SetActive(true);
                    initialTextObject.gameObject.SetActive(false);
                    errorTextObject.text = textErrorConnection;
                }
            }));
        }


        bool CheckPrefs()
        {
            // GetInt returns 0 for a missing key, so a fresh install reports the panel as not yet
            // closed.
            if (PlayerPrefs.GetInt(playerPrefsMarker) == 0) return false;
            return true;
        }
        void SetPrefs()
        {
            PlayerPrefs.SetInt(playerPrefsMarker, 1);
            PlayerPrefs.Save();
        }

        IEnumerator CheckConnection(Action<bool> callback)
        {
            // Any response without an error counts as online; the body is ignored.
            var www = new WWW("http://google.com");
            yield return www;

            if (www.error != null)
            {
                callback(false);
            }
            else
            {
                callback(true);
            }
        }

        void DownloadData()
        {
            StartCoroutine(Download(delegate (string data, bool error)
            {
                if (!error)
                {
                    ParseData(data);
                    scroll.gameObject.SetActive(true);
                }
                else
                {
                    errorTextObject.gameObject.SetActive(true);
                    initialTextObject.gameObject.SetActive(false);
                    errorTextObject.text = textErrorUnexpected;
                }
            }));
        }

        IEnumerator Download(Action<string, bool> callback)
        {
            var www = new WWW(url);
            progressBar.gameObject.SetActive(true);
            startButton.gameObject.SetActive(false);
            initialTextObject.gameObject.SetActive(false);

            // Polls once per frame so the bar tracks the download; Clamp01 keeps its size within 0
            // to 1.
            while (!www.isDone)
            {
                progressBar.size = Mathf.Clamp01(www.progress);
                yield return null;
            }

            progressBar.gameObject.SetActive(false);

            // On failure the callback gets the error message with error true, and DownloadData
            // shows its generic text instead of that message.
            if (!string.IsNullOrEmpty(www.error))
            {
                callback(www.error, true);
            }
            else
            {
                callback(www.text, false);
            }
        }

        void ParseData(string dataToParse)
        {
            // Paragraphs are separated by a blank line with CRLF endings, so "A\r\n\r\nB" gives
            // two, while text using only \n stays one paragraph.
            string[] paragraphs = dataToParse.Split(new string[] { "\r\n\r\n" }, StringSplitOptions.None);
            paragraphsObjs = new RectTransform[paragraphs.Length];
            sizes = new float[paragraphs.Length];

            contentRect.gameObject.SetActive(true);
            for (int i = 0; i < paragraphs.Length; i++)
            {
                var paragraphObj = Instantiate(paragraphPrefab);
                var textComponent = paragraphObj.GetComponent<Text>();
                textComponent.text = paragraphs[i];
                paragraphObj.transform.SetParent(contentRect, false);
                // Forcing a canvas update before reading sizeDelta lets layout size the new text,
                // so the stored height is current.
                Canvas.ForceUpdateCanvases();
                paragraphsObjs[i] = paragraphObj.GetComponent<RectTransform>();
                sizes[i] = paragraphObj.GetComponent<RectTransform>().sizeDelta.y;
                sumHeight += sizes[i];
                // Only indices 0 to 3 stay active; later paragraphs are built and measured but
                // hidden until Update pages them in.
                if (i > 3) paragraphObj.SetActive(false);
            }
            Canvas.ForceUpdateCanvases();

            Vector2 anchor = contentRect.anchoredPosition;
            // Lowers the content by half its height; a 1000-unit content drops from y 0 to y -500.
            anchor.y = anchor.y - contentRect.sizeDelta.y / 2.0f;
            contentRect.anchoredPosition = anchor;

            doneGenerating = true;
        }

        void Update()
        {
            // Back closes the panel at any time, even before the text has loaded.
            if (GameInput.IsKeyDown(GameKey.Back))
            {
                Close();
            }

            if (!doneGenerating) return;
            scrollRectSize = contentRect.sizeDelta;
            scrollrectPosition = contentRect.anchoredPosition;
            // Next
            if (scrollrectPosition.y >= (scrollRectSize.y / 2.0f) && currentMax < paragraphsObjs.Length - 1)
            {
                // Reached when anchoredPosition.y is at least half the content height and a later
                // paragraph remains: the next one is shown and the first active one hidden.
                currentMax++;
                paragraphsObjs[currentMax].transform.gameObject.SetActive(true);
                paragraphsObjs[currentMin].transform.gameObject.SetActive(false);
                Canvas.ForceUpdateCanvases();

                Vector2 anchor = contentRect.anchoredPosition;
                // Shift is half the new paragraph's height plus 20 plus half the hidden one's;
                // heights 100 and 60 give 50 + 20 + 30 = 100. sizes[currentMin] must be read
                // before currentMin is incremented.
                anchor.y = anchor.y - (sizes[currentMax] / 2.0f + (20.0f + sizes[currentMin] / 2.0f));
                currentMin++;

                contentRect.anchoredPosition = anchor;
                // Ends the current drag so its remaining motion does not act on the new position;
                // scrolling resumes on a new drag.
                stoppableScroll.StopDrag();

            }
            //Prev
            if (Mathf.FloorToInt(scrollrectPosition.y) <= Mathf.FloorToInt(-(scrollRectSize.y / 2.0f)) && currentMin > 0)
            {
                // Backward step when the floored y falls to or below the floored negative half
                // height and an earlier paragraph exists.
                currentMin--;
                paragraphsObjs[currentMax].transform.gameObject.SetActive(false);
                paragraphsObjs[currentMin].transform.gameObject.SetActive(true);
                Canvas.ForceUpdateCanvases();

                Vector2 anchor = contentRect.anchoredPosition;
                // Adds back the same kind of offset, using the reactivated first paragraph and the
                // hidden last one, before currentMax is decremented.
                anchor.y = anchor.y + (sizes[currentMax] / 2.0f + (20.0f + sizes[currentMin] / 2.0f));

                currentMax--;

                contentRect.anchoredPosition = anchor;
                stoppableScroll.StopDrag();

            }
        }
    }
}
