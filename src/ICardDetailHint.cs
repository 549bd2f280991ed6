/*
 * Declares the card detail hint screen. Events for the skill, friend, intro, property and sound
 * info tabs, plus exit, carry actions out of the view, while group toggles and data setters push a
 * CardInfo in. Each of these five tabs has a Set...GroupActive switch, but only friend, skill,
 * property and sound info have a SetDetailData...Child filler; intro has none.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public interface ICardDetailHint
{
    event Action OnSkill;
    event Action OnFriend;
    event Action OnIntro;
    event Action OnProperty;
    event Action OnSoundInfo;
    event Action OnExit;

    # region create child
    void SetSoundInfoChild(CardInfo info);

    void ChangeBgTexture(Texture2D texture);
    void SetCardChild(int targetPos);

    /// <summary>
    /// Create data for three child on the bottom, left and right
    /// </summary>
    /// <param name="dataArray">Data array.</param>
    void CreateCardChild(CardDetailHintData[] dataArray);
    #endregion

    #region group set

    event Action OnDetailGroupInvisible;
    /// <summary>
    /// OnDragAct carries an int alongside a list of Transforms, and OnPlaySound pairs a CardInfo
    /// with an int.
    /// </summary>
    event Action<int, List<Transform>> OnDragAct;
    event Action<CardInfo, int> OnPlaySound;
    
    void SetFriendGroupActive(bool isActive);
    void SetIntoGroupActive(bool isActive);
    void SetSkillGroupActive(bool isActive);
    void SetPropertyGroupActive(bool isActive);
    void SetSoundInfoGroupActive(bool isActive);
    void SetSoundIntroTabActive(bool isActive);
    void SetDetailGroupInvisibleBtn(bool isActive);

    # region SetData

    void SetData(CardInfo info);

    void SetDetailDataFriendChild(CardInfo info);
    void SetDetailDataSkillChild(CardInfo info);
    void SetDetailDataPropertyChild(CardInfo info);
    void SetDetailDataSoundInfoChild(CardInfo info);

    # endregion

    /// <summary>
    /// 設定技能資訊，從 detailDataSkillChild 內的技能 icon 按下呼叫
    /// </summary>
    void SetSkillInfo(int idx = 0);

    # region anime trigger

    /// <summary>
    /// The bool chooses the direction: isShow for the detail tween, and isUp for the right tween.
    /// </summary>
    void SetDetailTweenTrigger(bool isShow);
    void SetRightTweenTrigger(bool isUp);
    /// <summary>
    /// SetCardPicReposition takes an Action and no data.
    /// </summary>
    void SetCardPicReposition(Action act);

    #endregion

    # endregion
}
