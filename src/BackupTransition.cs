/*
 * Stores sortie backup state in settable properties; backupMode starts at 0, equal to
 * BK_MODE_NONE, until something sets it.
 */
using UnityEngine;

public class BackupTransition : MonoBehaviour {

	//出撃バックアップのモード(演出スキップ情報などを保存しておく)
	public const int BK_MODE_NONE = 0;

    //出撃バックアップに必要なモード
    public int backupMode { get; set; }

    //出撃バックアップに必要なステップ
    public int backupStep { get; set; }

    //出撃してイベント選択マスに留まったかどうか
    public bool backupIsSelEvent { get; set; }

}
