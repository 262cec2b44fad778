/*
 * Shows a rating prompt whose three button handlers pass the player's choice to RaterController;
 * ButtonClicked then hides the popup, returns to the screen recorded in Rater.instance.backWindow
 * and resets it to 0. While the popup is enabled, a coroutine spins two ray transforms in opposite
 * directions.
 */
using UnityEngine;
using System.Collections;

namespace MIVEFEN.Rater.Example
{
    public class RaterPopup : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Start, so it stays null until this component's first enabled frame.
        /// </summary>
        public static RaterPopup instance;
        public Transform rays;
        public Transform rays2;

        // Use this for initialization
        void Start()
        {
            instance = this;
        }

        public void OnEnable()
        {
            // Started by name so that OnDisable can stop it with the same string.
            StartCoroutine("RaysRotation");
        }

        public void OnDisable()
        {
            StopCoroutine("RaysRotation");
        }
        
        public void Later()
        {
            // Counts how often the player postponed rating, starting from 0 when the key is unset.
            PlayerPrefs.SetInt("RaterLater", PlayerPrefs.GetInt("RaterLater", 0) + 1);
            RaterController.Instance.NoAction();
            ButtonClicked();
        }

        public void Low()
        {
            RaterController.Instance.LowAction();
            ButtonClicked();
        }

        public void High()
        {
            Debug.Log("+++RatePopup_High==");
            // When offline, shows a no-internet message through the menu if it exists, or else the
            // in-game popups, then hides without calling HighAction or ButtonClicked, which leaves
            // backWindow unchanged.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                if (MenuController2.instance != null)
                {
                    MenuController2.instance.ShowNoInternet();
                }
                else
                {
                    GamePopupsController.instance.ShowNoInternet();
                    GamePopupsController.instance.raterActive = true;
                }
                Debug.Log("+++RatePopup_High==");
                gameObject.SetActive(false);
                return;
            }

            RaterController.Instance.HighAction();
            ButtonClicked();
        }

        public void ButtonClicked()
        {            
            gameObject.SetActive(false);
            if (Rater.instance.backWindow == 1 && ResultWindow2.instance != null)
            {
                Debug.Log("++RaterPopup_ButtonClicked_backWindow == 1");
                ResultWindow2.instance.GoToGarage();
            }
            else if (Rater.instance.backWindow == 2)
            {
                Debug.Log("++RaterPopup_ButtonClicked_backWindow == 2");
                MenuController2.instance.ShowGarage();
            }
            else if (Rater.instance.backWindow == 3)
            {
                Debug.Log("++RaterPopup_ButtonClicked_backWindow == 3");
                MainMap.instance.track[Rater.instance.track].SelectTrack();
            }
                
            Debug.Log("++RaterPopup_ButtonClicked_backWindow == 0");
            // The reset runs for every backWindow value, including ones that match no branch
            // above.
            Rater.instance.backWindow = 0;
        }

        IEnumerator RaysRotation()
        {
            yield return null;

            float count = 0;

            while (gameObject.activeSelf)
            {
                yield return null;
                // The angle falls by 6 degrees per second: after 2 s, rays sits at -12 and rays2
                // at +18, turning 1.5 times as fast the other way.
                count -= Time.deltaTime * 6;

                rays.eulerAngles = new Vector3(0, 0, count);
                rays2.eulerAngles = new Vector3(0, 0, -1.5f * count);
            }
        }
    }
}
