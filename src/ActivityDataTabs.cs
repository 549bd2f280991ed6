using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// 累计充值小类  
/// </summary>
public class AccumulationChargeSubData
{
    public string Name;								//名称
	/// <summary>
	/// Whole amount in yuan, as an int, so fractional amounts cannot be stored.
	/// </summary>
	public int Charge;								//充值金额（单位元）
	public ItemGroup[] Reward;						//奖励
}



/// <summary>
/// 累计登录天数小类
/// </summary>
public class AccumulationDaysChargeSubData
{
    public string Name;								//名称
	/// <summary>
	/// Days counted for this tier, alongside its reward.
	/// </summary>
	public int Days;
	public ItemGroup[] Reward;						//奖励
}

/// <summary>
/// 累计登录小类
/// </summary>
public class AccumulationLoginSubData
{
    public string Name;								//名称
	public int Days;								//登录天数
	public ItemGroup[] Reward;						//奖励
}

public class ActivityStageTagData		//活动关卡标签 
{
	
	public int ID;										//ID
	/// <summary>
	/// Key linking this tag to an activity flow.
	/// </summary>
	public int Kind;									//活动流程Key
	public long StartTime;								//开始时间
	public long EndTime;								//结束时间
	public string StageBanner;							//关卡显示文字
	/// <summary>
	/// Days on which the tagged stage is open; the list may be null or empty.
	/// </summary>
	public List<int> Day;								//开放日期
}

/// <summary>
/// 活动表
/// </summary>
public class ActivityDataTabs
{
    /// <summary>
    /// Keyed by stage tag ID; each entry carries its own start and end time and open days.
    /// </summary>
    public Dictionary<int, ActivityStageTagData> ActivityStageTagTab { get; set; }
    /// <summary>
    /// Each key maps to an array of tiers; an empty array gives that activity no tiers.
    /// </summary>
    public Dictionary<int, AccumulationDaysChargeSubData[]> AccumulationDaysChargeTab { get; set; }
    /// <summary>
    /// 游戏币兑换活动
    /// </summary>
    public GameCoinExchangeTabData GameCoinExchangeTab { get; set; }
    /// <summary>
    /// 限时特卖活动
    /// </summary>
    public Dictionary<int, LimitedSaleSubData[]> LimitedSaleTab { get; set; }
	/// <summary>
	/// 累计充值活动
	/// </summary>
	public Dictionary<int, AccumulationChargeSubData[]> AccumulationChargeTab { get; set; }
    /// <summary>
    /// 充值金额活动
    /// </summary>
    public Dictionary<int, ChargeAmountSubData[]> ChargeAmountTab { get; set; }
    /// <summary>
    /// 消耗元宝活动
    /// </summary>
    public Dictionary<int, ConsumeSubData[]> ConsumeTab { get; set; }
	/// <summary>
	/// 累计登录活动
	/// </summary>
	public Dictionary<int, AccumulationLoginSubData[]> AccumulationLoginTab { get; set; }
	/// <summary>
	/// 好友邀请活动
	/// </summary>
	public Dictionary<int, InviteTabData> InviteDataTab { get; set; }
}
