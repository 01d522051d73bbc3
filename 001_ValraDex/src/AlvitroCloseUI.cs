/*
 * Sits on every SDK entry icon (AlvitroGlobal adds it). A click marks it with callAlvitroFunction before
 * the icons are hidden; when the icon has gone (deactivated at once, or by CloseUI at the end of
 * its fade-out clip) the SDK page named by alvitroFunctionName is opened through
 * Alvitro.CallShowAdapter. Hiding the icon for any other reason opens nothing.
 */
using UnityEngine;

namespace ValraDex
{
    public class AlvitroCloseUI : MonoBehaviour
    {
        public bool callAlvitroFunction = false;

        /// <summary>
        /// The config item's method.android value, handed to the SDK as the page to show.
        /// </summary>
        public string alvitroFunctionName;

        /// <summary>
        /// Animation event at the end of the icon's fade-out clip.
        /// </summary>
        public void CloseUI()
        {
            gameObject.SetActive(false);
        }

        private void OnDisable()
        {
            if (callAlvitroFunction)
            {
                callAlvitroFunction = false;
                Alvitro.CallShowAdapter(alvitroFunctionName);
            }
        }
    }
}
