/*
 * Shows a character's status effects in a fixed row of icon slots, each with a remaining-rounds
 * counter. AttachEffects shares the owner's effect dictionary. When the dictionary holds more
 * effects than there are slots, FixedUpdate turns to the next page every changeIconInterval
 * seconds. ReDrawCurrentStatus then fills the slots starting at m_CurrentHeadIdx.
 */
using UnityEngine;
using System.Collections.Generic;

public class StatusMgr : MonoBehaviour {
	public UISprite[] statusIcons;
	public UISprite[] statusSubIcons;
	public UILabel[] remainRounds;

    private Dictionary<int, EffectInfo> m_Effects;
    /// <summary>
    /// Index of the first effect shown. It is 0 or a multiple of the slot count, because
    /// FixedUpdate only advances it by whole pages.
    /// </summary>
    private int m_CurrentHeadIdx = 0;
    private float m_CurrentTimeInterval = 0f;
	public float changeIconInterval = 1f;

    // Use this for initialization
    void Start () 
    {
        m_CurrentTimeInterval = 0f;
    }

    public void AttachEffects(Dictionary<int, EffectInfo> efects)
    {
        // Keeps the dictionary reference, so later changes made by the owner appear on the next
        // redraw.
        m_Effects = efects;
    }

	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// 显示
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 翻转
    /// </summary>
    public void Flip()
    {
        Vector3 localScale = transform.localScale;
        localScale.x *= -1f;

        transform.localScale = localScale;
    }

    void FixedUpdate()
    {
        // With no effects, or no more effects than slots, there is only one page, so the timer
        // does not advance.
        if (m_Effects == null || m_Effects.Count <= statusIcons.Length) return;

        m_CurrentTimeInterval += Time.fixedDeltaTime;
        if(m_CurrentTimeInterval >= changeIconInterval)
        {
            // totalPage becomes the zero-based index of the last page. For example, 7 effects in 3
            // slots give 2 with remainder 1, so the heads run 0, 3, 6. Six effects give 2 with
            // remainder 0, which is reduced to 1, so the heads run 0, 3.
            int totalPage = m_Effects.Count / statusIcons.Length;
            int reminder = m_Effects.Count % statusIcons.Length;
            if (reminder == 0) //刚整除
                totalPage--;

            m_CurrentHeadIdx += statusIcons.Length;
            // Moving past the last page's head wraps back to the first page.
            if (m_CurrentHeadIdx > totalPage * statusIcons.Length)
            {
                m_CurrentHeadIdx = 0;
            }

            ReDrawCurrentStatus();
        }

    }

    /// <summary>
    /// 重绘当前状态
    /// </summary>
    public void ReDrawCurrentStatus()
    {
        // Returns to the first page if the effect list has shrunk below the current head.
        if (m_CurrentHeadIdx >= m_Effects.Count)
            m_CurrentHeadIdx = 0;

        for (int i=0; i < statusIcons.Length; i++)
        {
            int idx = i + m_CurrentHeadIdx;

            if (idx >= m_Effects.Count)
            {
                statusIcons[i].gameObject.SetActive(false);
                continue;
            }


            EffectInfo info = Util.toArray<EffectInfo>(m_Effects.Values)[i + m_CurrentHeadIdx];
            if (info == null)
            {
                statusIcons[i].gameObject.SetActive(false);
            }
            else
            {
                if (RoleSkillEffectMgr.Instance.IsChgCharacterBaseValueEffect(info.data))
                {
                    // For base-value effects, the sign of the first effect value picks the Up or
                    // Down marker, and zero shows no marker.
                    if (info.data.EffectValues[0] > 0)
                    {
                        statusSubIcons[i].spriteName = "Up";
                        statusSubIcons[i].gameObject.SetActive(true);
                    }
                    else if (info.data.EffectValues[0] < 0)
                    {
                        statusSubIcons[i].spriteName = "Down";
                        statusSubIcons[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        statusSubIcons[i].gameObject.SetActive(false);
                    }
                }
                else
                {
                    statusSubIcons[i].gameObject.SetActive(false);
                }

                if (info.data.EffectID == 1 
                    || info.data.EffectID == 5
                    || info.data.EffectID == 6
                    || info.data.EffectID == 8
                    || RoleSkillEffectMgr.Instance.IsChgCharacterBaseValueEffect(info.data))
                {
                    // Remaining rounds is the duration value minus the rounds passed. For example,
                    // an EffectValues[1] of 3 after 1 round shows 2. IDs 7 and 10 keep their
                    // duration in EffectValues[0] instead.
                    int remain = (int)info.data.EffectValues[1] - info.passRounds;

                    remainRounds[i].text = remain.ToString();
                    remainRounds[i].gameObject.SetActive(true);
                }
                else if(info.data.EffectID == 7
                    || info.data.EffectID == 10)
                {
                    int remain = (int)info.data.EffectValues[0] - info.passRounds;

                    remainRounds[i].text = remain.ToString();
                    remainRounds[i].gameObject.SetActive(true);
                    statusSubIcons[i].gameObject.SetActive(false);
                }
                else
                {
                    remainRounds[i].gameObject.SetActive(false);
                }

                // The icon sprite is named after the effect ID.
                statusIcons[i].spriteName = info.data.EffectID.ToString();
                statusIcons[i].gameObject.SetActive(true);
            }
            
        }

        // Resets the page timer, so a direct redraw also delays the next page turn.
        m_CurrentTimeInterval = 0f;
    }
}
