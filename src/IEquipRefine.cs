/*
 * Declares the equipment refine screen. Here ChangeBackground takes two filenames, and
 * CheckRefineSpBtnEnable returns a bool for a serial.
 */
using System;
using UnityEngine;

public interface IEquipRefine
{
    event Action OnRefine;
    event Action OnRefineSp;
    event Action OnHint;
    event Action OnSelectMaterial;

    bool CheckRefineSpBtnEnable(int serial);
    void ChangeBackground(string filename, string filename2);
    void SetUIActive(bool isShow);
    void CloseUI();
    void SetData(ItemInfo info);
    void SetPageAni(int materialSerial);
}
