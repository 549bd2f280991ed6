/*
 * Declares the card refine screen: five parameterless events carry actions out, and SetData
 * receives the card together with a material serial.
 */
using System;

public interface ICardRefineView
{
    event Action OnShow;
    event Action OnSelectMaterial;
    event Action OnRefine;
    event Action OnRefineSp;
    event Action OnLongPressHint;

    void ChangeBackground(string filename);
    void SetCharacterTexture(string textureName);
    
    void SetNewbie();

    void SetTitle(string title);
    void PopView();

    void SetUIActive(bool isShow);
    void SetData(CardInfo info, int materialSerial);
    void SetMaterialEnable(bool isEnable);
}
