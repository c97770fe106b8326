/*
 * Checks the keys SortUtil builds for the unit list and the order they give four units made by M,
 * then how UODef.SortUnitData orders a list in place. Units returns them in a mixed order, so
 * every sort must move some, and Uids reduces a result to its uids for comparison.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	/// <summary>The unit list's sort rules (SortUtil and UODef.SortUnitData).</summary>
	public class OrganizationSortTests
	{
		static BattalionMember M(int uid, int cid, int lv, int kind)
		{
			return new BattalionMember { uid = uid, cid = cid, lv = lv, kind = kind };
		}

		static List<BattalionMember> Units()
		{
			return new List<BattalionMember> { M(4, 30, 10, 1), M(1, 20, 10, 2), M(3, 10, 5, 2), M(2, 20, 10, 1) };
		}

		static int[] Uids(IEnumerable<BattalionMember> list)
		{
			return list.Select(u => u.uid).ToArray();
		}

		[Fact]
		public void ChosenKeyThenMemberNumberThenObtainedOrder()
		{
			var keys = SortUtil.CreateCharaSortList(UODef.SortMenuList.Level, SortUtil.OrderMenuList.Descending);
			Assert.Equal(new[] { "lv", "cid", "uid" }, keys.Select(k => k.sortStatus).ToArray());
			// lv descending; the ties (lv 10) by cid then uid ascending
			Assert.Equal(new[] { 1, 2, 4, 3 }, Uids(Units().MultipleSort(keys)));
			keys = SortUtil.CreateCharaSortList(UODef.SortMenuList.Level, SortUtil.OrderMenuList.Ascending);
			Assert.Equal(new[] { 3, 1, 2, 4 }, Uids(Units().MultipleSort(keys)));
		}

		[Fact]
		public void KindSortsKeepTheirOwnKindDirection()
		{
			// WeaponGirl: kind always descending, the chosen direction applies to the member number
			var keys = SortUtil.CreateCharaSortList(UODef.SortMenuList.WeaponGirl, SortUtil.OrderMenuList.Ascending);
			// Kind 2 (uids 3 and 1) comes before kind 1 (uids 2 and 4), and each pair goes by cid
			// ascending: 10 before 20, then 20 before 30.
			Assert.Equal(new[] { 3, 1, 2, 4 }, Uids(Units().MultipleSort(keys)));
			// GarrisonGirl: kind always ascending
			keys = SortUtil.CreateCharaSortList(UODef.SortMenuList.GarrisonGirl, SortUtil.OrderMenuList.Descending);
			Assert.Equal(new[] { 4, 2, 1, 3 }, Uids(Units().MultipleSort(keys)));
			// A menu value that no case matches falls back to the lv key.
			Assert.Equal("lv", SortUtil.ConvertSortMenuToStatus((UODef.SortMenuList)99));
		}

		[Fact]
		public void SortUnitDataReordersInPlaceAndReversesForDescending()
		{
			var list = Units();
			var same = UODef.SortUnitData(list, UODef.SortMenuList.Level, SortUtil.OrderMenuList.Ascending);
			Assert.Same(list, same);
			Assert.Equal(new[] { 3, 1, 2, 4 }, Uids(list));
			// descending reverses the whole ascending order, tie-breakers included
			UODef.SortUnitData(list, UODef.SortMenuList.Level, SortUtil.OrderMenuList.Descending);
			// MultipleSort with Descending gave 1, 2, 4, 3, but here the ties come out 4, 2, 1,
			// because the whole ascending result is reversed.
			Assert.Equal(new[] { 4, 2, 1, 3 }, Uids(list));
		}
	}
}
