/*
 * Row view for one reward. It places itself under a parent and shows an item's icon, name and
 * count, or just a bare number for material panels.
 */
using Quarotor.Common;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Common.Network.Protocol.Data;
using Quarotor.Common.Resource;
using UnityEngine;
using UnityEngine.UI;

public class RewardItemPnl : MonoBehaviour
{
	[SerializeField]
	private Image imgRwd;
	[SerializeField]
	private Text lblName;
	[SerializeField]
	private Text lblNum;

	/// <summary>
	/// With a parent, the scale is reset to one after reparenting. Without a parent, only the local
	/// position changes.
	/// </summary>
	public void SetTransform( Vector3 pos, Transform parent = null )
	{
		if( parent != null )
		{
			transform.SetParent(parent) ;
			transform.localScale = Vector3.one;
		}
		transform.localPosition = pos;
	}

	/// <summary>
	/// SetReward puts "×" before the count, while SetNum shows the plain number.
	/// </summary>
	public void SetReward( RewardItem item, Sprite itemSprite )
	{
		imgRwd.sprite = itemSprite;
		lblName.text = item.name;
		lblNum.text = "×" + item.num;
	}
	public void SetNum( int num )
	{
		lblNum.text = num.ToString();
	}
}
