/*
 * Holds the fixed values the friend screen shares: Japanese labels and messages, row and panel
 * layout offsets, the tab and request enums, and the Resources paths for the window, row and popup
 * prefabs. FriendView maps ReqCategory values to server calls. FriendWindow switches tabs by
 * ShowCategory and shows FriendHelpMsg, and UnitCheckPopup shows NotInSelecUnitMsg when the unit
 * count is zero.
 */
using UnityEngine;

public class FriendDef
{

    // 行の高さ
    public const float FriendPnlHeight = 135;

    // 戦友
    public enum Action
    {
        none,
        yes,
        other
    }

    public const string FriendName = "戦友";
    public const string FriendCountName = "戦友数：";
    public const string DleteBtnName = "戦友解除";
    public const string ApplyBtnName = "申請する";
    public const string ApplyCancelName = "取り消し";
    public const string ApprovedBtnName = "承認する";
    public const string DeleteConfMsg = "本当に戦友を解除しますか？";
    public const string DeleteCompMsg = "戦友を解除しました。";
    public const string CancelConfMsg = "戦友申請を取り消しますか？";
    public const string CancelApplyMsg = "戦友申請を取り消しました。";
    public const string ApplyCompMsg = "申請しました。";
    public const string ApproveCompMsg = "承認しました。";
    public const string NotInSelecUnitMsg = "選抜部隊が編成されていません";
    /// <summary>
    /// Shown by FriendWindow.OnClickHelp through FriendHelpPopup.SetHelp; the leading newline and
    /// the blank lines between sections are part of what is displayed.
    /// </summary>
    public const string FriendHelpMsg =
        "\n・戦友\n" +
        "「戦友」とは共闘にて遊撃要塞を撃破できなかった場合に救援要請を送信できる特定の相手のことです。\n\n" +
        "・戦友申請\n" +
        "戦友申請は「検索」画面の「おすすめ」と「名前検索」から行うことができます。\n" +
        "「おすすめ」は自分の司令官レベルに近い司令官がリストに表示されますので、申請したい司令官へ「申請する」ボタンより申請送信を行ってください。\n" +
        "「名前検索」では、予め申請したい相手がいる場合にその司令官名を入力することで、戦友を希望する司令官を検索することができます。\n" +
        "検索した名前と一致する司令官がいた場合はリストに表示されますので、「申請する」ボタンより申請送信を行ってください。\n" +
        "申請を行ったユニットは「申請中」タブにて確認することができます。\n\n" +
        "・戦友申請承認\n" +
        "戦友申請を承認するには「未承認」タブにて表示される司令官に対して「承認する」にて戦友申請を承認しましょう。\n" +
        "承認を行うとその司令官との戦友登録が完了となり、「戦友」タブに表示されます。\n\n" +
        "・戦友解除\n" +
        "「戦友」タブにて戦友を解除するユーザーに対して「戦友解除」にて戦友を解除することができます。\n" +
        "再度、戦友となるには申請を送信する必要があります。\n\n" +
        "・戦友を増やすことメリット\n" +
        "戦友を2人登録するごとに戦術Ptが1増加します。（最大10Ptまで）\n" +
        "(戦友人数が減少しても獲得した戦術Ptが減少することはありません)\n\n" +
        "※戦友申請は72時間を過ぎると自動で戦友申請が破棄されます。\n" +
        "※選抜部隊のリーダーが編制されていない場合は『市ヶ谷 愛』が表示されるようになります。\n"
        ;

    // スライドエリアの位置を基準とした場所調整
    public static readonly Vector3 FriendPnlBasePos = new Vector3(10f, 00f, 0f);
    /// <summary>
    /// Search and recommendation panels share the 1060 width; the recommendation panel sits 30
    /// higher (y 0 instead of -30) and is 60 taller, 510 against 450.
    /// </summary>
    public static readonly Vector3 SearchPnlPos = new Vector3(40f, -30f, 0f);
    public static readonly Vector2 SearchPnlSize = new Vector2(1060f, 450f);
    public static readonly Vector3 RecommendPnlPos = new Vector3(40f, 0f, 0f);
    public static readonly Vector2 RecommendPnlSize = new Vector2(1060f, 510f);

    // 表示カテゴリ
    public enum ShowCategory
    {
        /// <summary>
        /// Search has no stored list in FriendWindow, so ShowList and ChangeList pass it an empty
        /// list and no rows are drawn.
        /// </summary>
        Friends,
        Unapproved,
        Applying,
        Search
    }
    // リクエストカテゴリ
    public enum ReqCategory
    {
        /// <summary>
        /// FriendView.RequestConnect sends the three list categories to one list API, told apart by
        /// ReqUserList.mode, and both search categories to one search API; each of the rest has its
        /// own API and sends ReqUserParam.
        /// </summary>
        FriendList,         // 戦友リスト表示
        UnapprovedList,     // 未承認リスト表示
        ApplyingList,       // 申請中リスト表示
        UserSearch,         // ユーザー検索
        RandomSearch,       // ランダム検索
        FriendApplying,     // 戦友申請
        FriendDelete,       // 戦友削除
        FriendDetail,       // 戦友詳細
        FrindApproval,      // 戦友の承認

    }

    // Prefabパス
    public const string FriendPrefabPath = "Prefabs/FriendView/";

    // 親と子のパス
    public const string FriendWindowPath = "Prefabs/FriendView/FriendWindow";
    /// <summary>
    /// FriendWindow.CreatePanels loads the row prefab by the same literal path rather than through
    /// this constant.
    /// </summary>
    public const string FrindPnlRowPath = "Prefabs/FriendView/pnlFriendRow";

    // ポップアップパス
    public const string UnitCheckPopup = "Prefabs/FriendView/Popup/UnitCheckPopup";
    public const string FriendHelpPopup = "Prefabs/FriendView/Popup/FriendHelpPopup";

    // ユーザー検索モーダルパス
    public const string FriendSearchPopup = "Prefabs/FriendView/Popup/UserSearchModal";
}
