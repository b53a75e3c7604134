using System.Collections.Generic;
using com.quavalia.vroom;

/// <summary>
/// Icons and names of the paving areas shown in the area lists (main view, brick filter). The area groups are
/// pinyin abbreviations: a leading Q is a wall (墙) area, a leading D a floor (地) area.
/// </summary>
public static class GlobelResourceDefine
{
	/// <summary>
	/// NGUI sprite of each area type.
	/// </summary>
	public static Dictionary<PavingAreaType, string> sAreaIconResourceDict = new Dictionary<PavingAreaType, string>
	{
		{PavingAreaType.QQZ, "inc_area_qqz"},
		{PavingAreaType.DDZ, "inc_area_ddz"},
		{PavingAreaType.DBDX, "inc_area_dbdx"},
		{PavingAreaType.DDX, "inc_area_ddx"},
		{PavingAreaType.DPH, "inc_area_dph"},
		{PavingAreaType.QLMZ, "inc_area_qlmz"},
		{PavingAreaType.QBJQ, "inc_area_qbjq"},
		{PavingAreaType.QHP, "inc_area_qhp"},
		{PavingAreaType.QYX, "inc_area_qyx"},
	};

	/// <summary>
	/// Display name of each area type; the area number is appended from sNumberDict.
	/// </summary>
	public static Dictionary<PavingAreaType, string> sAreaNameResourceDict = new Dictionary<PavingAreaType, string>
	{
		{PavingAreaType.QQZ, "墙面"},
		{PavingAreaType.DDZ, "地面"},
		{PavingAreaType.DBDX, "波打线"},
		{PavingAreaType.DDX, "地线"},
		{PavingAreaType.DPH, "地面拼花"},
		{PavingAreaType.QLMZ, "罗马柱"},
		{PavingAreaType.QBJQ, "背景墙"},
		{PavingAreaType.QHP, "墙面花片"},
		{PavingAreaType.QYX, "腰线"},
	};

	/// <summary>
	/// Chinese numeral for the area number in a mesh name ("QQZ-02" gives 二), 0 to 99; 0 adds nothing.
	/// </summary>
	public static Dictionary<int, string> sNumberDict = CreateNumberDict(99);

	private static Dictionary<int, string> CreateNumberDict(int max)
	{
		string[] digits = {"", "一", "二", "三", "四", "五", "六", "七", "八", "九"};
		Dictionary<int, string> dict = new Dictionary<int, string>();
		for (int i = 0; i <= max; i++)
		{
			int tens = i / 10;
			int ones = i % 10;
			string text = digits[ones];
			// 10 is 十, 12 is 十二, 20 is 二十, 21 is 二十一.
			if (tens > 0)
				text = (tens > 1 ? digits[tens] : "") + "十" + text;
			dict.Add(i, text);
		}
		return dict;
	}
}
