/*
 * Adds one report row per entry to the grid, walking the list from its last item to its first, so
 * the last entry's row is created first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PvpReportTabView : MonoBehaviour, IPvpReportTabView
{
	public UIGrid grid;
	public GameObject ReportInfoPrefab;
	
	public void AddDatas (IList<PvpReportInfoData> datas)
	{
		if (datas != null && datas.Count > 0)
		{
			for (int i = datas.Count - 1; i >= 0; i--)
			{
				GameObject obj = NGUITools.AddChild (grid.gameObject, ReportInfoPrefab);
				if((bool)obj)
				{
					PvpReportInfo item = obj.GetComponent<PvpReportInfo>();
					if((bool)item)
					{
						item.SetData (datas[i]);
					}
				}

			}
		}
	}
}
