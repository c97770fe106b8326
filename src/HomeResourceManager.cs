/*
 * Exposes a leader stand sprite read-only; nothing here assigns it and both methods are empty, so
 * the property returns null.
 */
using UnityEngine;
using Quarotor.Common.Resource;
using Quarotor.Common.Table;

/// <summary>
/// 
/// ホームに使用するシステムリソースのロード
/// 
/// </summary>
public class HomeResourceManager : MonoBehaviour {

    private Sprite leaderUnitStandSprite;
    public Sprite LeaderUnitStandSprite
    {
        get
        {
            return leaderUnitStandSprite;
        }
    }


    void Awake()
    {
    }

    public void StartLoadAssetBundles()
    {
    }



    
}
