/*
 * Declares a PVP report tab that receives a list of report entries.
 */
using System.Collections;
using System.Collections.Generic;

public interface IPvpReportTabView
{
    void AddDatas(IList<PvpReportInfoData> datas);
}
