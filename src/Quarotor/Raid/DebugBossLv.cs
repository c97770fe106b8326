/*
 * A modal holding serialized references to plus and minus buttons, a level slider, a request
 * button and a level label. It also has a nested ReqParam carrying a single lv value.
 */
using Quarotor.Common.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Quarotor.Raid
{
    public class DebugBossLv : BaseModal
    {
        #region 変数

        [SerializeField]
        private UGUIMenuButton btnPlus;
        [SerializeField]
        private UGUIMenuButton btnMinus;
        [SerializeField]
        private Slider sliderLv;
        [SerializeField]
        private UGUIMenuButton btnRequest;
        [SerializeField]
        private Text lblLv;

        private RaidMainWindow raidMainWindow;

        #endregion

        #region UI風クラス

        private class ReqParam
        {
            public int lv { get; set; }
        }
        #endregion
    }
}
