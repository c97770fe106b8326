/*
 * A help popup that puts a string into its label, grows the label to the text's preferred height
 * and then, after a short delay, scrolls the view back to the top.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Quarotor.Friend
{
    public class FriendHelpPopup : DonePopup
    {
        [SerializeField]
        private Text lblHelp = null;
        [SerializeField]
        private ScrollRect scrHelp = null;

        public void SetHelp(string str)
        {
            lblHelp.text = str;
            Vector2 newSize = lblHelp.rectTransform.sizeDelta;
            // preferredHeight is read after the text is assigned, so it reflects the new string;
            // the width stays as it was.
            newSize.y = lblHelp.preferredHeight;
            lblHelp.rectTransform.sizeDelta = newSize;

            StartCoroutine(WaitStrReflection());
        }

        /// <summary>
        /// 文字列に合わせたスクロールビューの生成待ち
        /// </summary>
        /// <returns></returns>
        private IEnumerator WaitStrReflection()
        {
            // After a 0.3-second wait the new label size has been applied to the scroll content,
            // and the position is reset to the top (1).
            yield return new WaitForSeconds(0.3f);
            scrHelp.verticalNormalizedPosition = 1f;
        }
    }
}
