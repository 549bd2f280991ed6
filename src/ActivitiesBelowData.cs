/*
 * Holds one activity sub-page's state: its index, tab data, scroll view and objects, and callbacks
 * for tab selection, recommended-sale handling and reminder refresh.
 */
using System;
using UnityEngine;
/// <summary>
/// 活動下分頁資訊，如sale1的activitiesBelowData內資料
/// </summary>
public class ActivitiesBelowData {
	public int index;
	public SaleEventTabData data;
	public UIScrollView BelowScrollViewComp;
	public GameObject obj;
	public GameObject parent;
	public Action<SaleEventTabData> act;
	public Action pageSelectAct;
	/// <summary>
	/// 限時推薦-優惠商品    
	/// </summary>
	public RecommendSaleInfo RecommendSaleData;
	public Predicate<RecommendSaleInfo> RecommendSaleAct;

	public Action UpdateRemindAct;
}
