/*
 * Integer codes for the maneuver screen's modes (MNVGM_) and sub-states (MNVGS_). Sub-state codes
 * are the mode code times ten plus a step, so 10 to 14 belong to mode 1 and 20 to 26 to mode 2;
 * the scene-change modes 5 and 6 have no sub-states, and both INIT codes are 0.
 */
using UnityEngine;

public class MNVDefine : MonoBehaviour {
    public const int MNVGM_INIT                      = 0;
    public const int MNVGS_INIT                      = 0;

    public const int MNVGM_OPPONENT_SEL              = 1;
    public const int MNVGS_OPP_SEL_LOAD              = 10;
    public const int MNVGS_OPP_SEL_RES_LOAD          = 11;
    public const int MNVGS_OPP_SEL_TUTORIAL_INIT     = 12;
    public const int MNVGS_OPP_SEL_INIT              = 13;
    public const int MNVGS_OPP_SEL                   = 14;

    public const int MNVGM_OPPONENT_UNIT_DISP        = 2;
    public const int MNVGS_OPP_UNIT_LOAD             = 20;
    public const int MNVGS_OPP_UNIT_RES_LOAD         = 21;
    public const int MNVGS_OPP_UNIT_DISP_INIT        = 22;
    public const int MNVGS_OPP_UNIT_CONF             = 23;
    public const int MNVGS_OPP_UNIT_SEL_RES_LOAD     = 24;
    public const int MNVGS_OPP_UNIT_SEL              = 25;
    public const int MNVGS_OPP_UNIT_BTL_START        = 26;

    public const int MNVGM_CHANGE_SCENE_HOME         = 5;
    public const int MNVGM_CHANGE_SCENE_COMBAT       = 6;
}
