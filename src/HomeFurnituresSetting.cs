/*
 * A singleton that survives scene loads and puts furniture sprites on six child SpriteRenderers.
 * The first six children are ordered wall, floor, desk, window, deco, chest, and duplicates
 * destroy themselves in Awake. Loading goes to the FurnitureResourceManager on the same object in
 * one of two flows. One flow is StartPreload, then polling IsAutoUnitSetOnPreloadFinished for one
 * slot; the other is StartPreload with a HomeFurnitures, then polling IsAutoSetOnPreloadFinished
 * for all six.
 */
using Quarotor.Foundation;
using Quarotor.Common.Resource;
using Quarotor.Common.Network;
using UnityEngine;
/// <summary>
/// 壁紙などの配置設定を行います
/// </summary>
public class HomeFurnituresSetting : SingletonMonoBehaviour<HomeFurnituresSetting>
{
	private const string BundleBasePath = "images/furniture";
	private FurnitureResourceManager resourceManager;
	private readonly string LoadDir = "Images/RearrangeView/Furnitures/";

	enum Kind
	{
		Wall,
		Floor,
		Desk,
		Window,
		Deco,
		Chest,
		Count,
	}

	private int selType;

	private SpriteRenderer[] sprHomeList;

	void Awake()
	{
		if (this != Instance)
		{
			Destroy(gameObject);
			return;
		}

		resourceManager = GetComponent<FurnitureResourceManager>();
		DontDestroyOnLoad(gameObject);
	}
	void Start () 
	{
		// Builds the renderer list only when it is absent or not six long; children 0 to 5 must
		// each carry a SpriteRenderer.
		if (sprHomeList==null || sprHomeList.Length!=(int)Kind.Count)
		{
			sprHomeList = new SpriteRenderer[(int)Kind.Count];

			sprHomeList[(int)Kind.Wall] = transform.GetChild(0).GetComponent<SpriteRenderer>();
			sprHomeList[(int)Kind.Floor] = transform.GetChild(1).GetComponent<SpriteRenderer>();
			sprHomeList[(int)Kind.Desk] = transform.GetChild(2).GetComponent<SpriteRenderer>();
			sprHomeList[(int)Kind.Window] = transform.GetChild(3).GetComponent<SpriteRenderer>();
			sprHomeList[(int)Kind.Deco] = transform.GetChild(4).GetComponent<SpriteRenderer>();
			sprHomeList[(int)Kind.Chest] = transform.GetChild(5).GetComponent<SpriteRenderer>();
		}
	}
    /// <summary>
    /// 使用ユニット家具アセット読み込み開始
    /// </summary>
    /// <param name="selectType">  1wall,2floor ,3desk, 4window, 5deco, 6chest </param>
    /// <param name="assetName">選択ユニットアセット名</param>
    public void StartPreload( int selectType, string assetName )
    {
        selType = selectType;
        resourceManager.StartPreloadAssetBundle(assetName);
    }

    public bool IsAutoUnitSetOnPreloadFinished()
    {
        if (resourceManager.IsUnitPreloadSuccess())
        {
            // selType is 1-based, so desk (3) lands on index 2.
            sprHomeList[selType-1].sprite = resourceManager.GetFurnitureSprite();

            // Release runs after the sprite is assigned, once per successful poll.
            resourceManager.Release();
            return true;
        }
        return false;
    }

	public void StartPreload(HomeFurnitures home)
	{
		resourceManager.StartPreloadAssetBundles( home );
	}

	public bool IsAutoSetOnPreloadFinished()
	{
        if (resourceManager.IsPreloadSuccess())
        {
            for (int i = 0; i < sprHomeList.Length; i++)
            {
                sprHomeList[i].sprite = resourceManager.GetHomeSetting(i);
            }

            resourceManager.Release();
            return true;
        }
        return false;
	}
	private Sprite LoadFurniture(string path)
	{
		// e.g. path desk yields Images/RearrangeView/Furnitures/desk; Resources.Load returns null
		// when nothing is found there.
		Sprite sprite = Resources.Load<Sprite> (LoadDir + path);

		return sprite;
	}
}
