/*
 * Relays UI direction-button clicks as a static event carrying a direction index, and reloads the
 * first scene on request.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


namespace MimeMex
{
    public class UIEventManager : MonoBehaviour
    {
        public delegate void DirectionButtonClickEvent(int direction);
        public static event DirectionButtonClickEvent OnDirectionButtonClick;

        //The direction key pair {0, 5}, {1, 4}, {2, 3} is opposite each other.
        public void ClickDirectionButton(int direction)
        {
            // Calls are dropped when nobody is subscribed or the index is outside 0 to 5.
            if (OnDirectionButtonClick != null && direction >= 0 && direction <= 5)
            {
                OnDirectionButtonClick(direction);
            }
        }

        public void Reload()
        {
            SceneManager.LoadScene(0);
        }
    }
}
