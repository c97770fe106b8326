/*
 * Request body for a single reward claim; present_id is filled from the reward's id field.
 */
using Quarotor.Common.Network;

public class HMRewardGetRequest
{
  //報酬受取キー
  public int present_id { get; set; }

}
