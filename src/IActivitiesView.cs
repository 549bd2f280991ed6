/*
 * Declares the contract for an activities screen. Each create method takes a data array or list
 * and a callback that receives one entry together with a GameObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public interface IActivitiesView {
    void SetUIActive(bool active);
    void SetTitle(string title);
    void CreateChild(List<SaleEventTabData> list, Action<SaleEventTabData, GameObject, ActivitiesBelowData> act);
    /// <summary>
    /// Reward and sale sub-child methods have identical signatures except for their names, while
    /// the invite code one takes an ActivitiesInviteCodeObj parent.
    /// </summary>
    void CreateRewardSubChild<T>(T[] list, ActivitiesListObj parentObj, Action<T, GameObject> action);
    void CreateSaleSubChild<T>(T[] list, ActivitiesListObj parentObj, Action<T, GameObject> action);
    void CreateInviteCodeSubChild<T>(T[] list, ActivitiesInviteCodeObj parentObj, Action<T, GameObject> action);
    void SetPosIdx(int id, bool isCenter = true);
    void DoOpenDetailIntro(string info);
}
