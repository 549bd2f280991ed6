/*
 * Declares the equipment level-up screen, which has a normal detail path and an effect path.
 */
using System;
using UnityEngine;

public interface IEquipLvUp
{
    event System.Action OnShow;
    event Action OnHint;
    event Action OnAutoLvUp;
    event Action OnLvUp;

    event Action<EffectLvUpParam> OnEffectPerLvUpAct;
    event Action OnEffectEndAct;

    void ChangeBackground(string filename);
    void SetTitle(string title);
    void SetNewbie();
    void SetNewbieLockBtn();

    void SetData(ItemInfo info);
    void SetEffectDetailData(ItemInfo info, EffectLvUpParam paraData);
    void SetNormalDetailData(ItemInfo info);
    /// <summary>
    /// StartEquipmentLvUpEffect takes an EffectLvUpParam, OnEffectPerLvUpAct carries one back out,
    /// and OnEffectEndAct takes none. GetIsPlayingEffect and SetIsPlayingEffect expose a playing
    /// flag that callers can both read and write.
    /// </summary>
    void StartEquipmentLvUpEffect(EffectLvUpParam list);
    void StopEquipmentLvUpEffect();
    void SetEffectInvisible();
    bool GetIsPlayingEffect();
    void SetIsPlayingEffect(bool isPlaying);

}
