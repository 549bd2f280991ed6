/*
 * Shows the credits text in a scroll view that moves by itself every frame and pauses while the
 * user drags. It jumps back to the start once the clip offset leaves the range between zero and
 * the negative sum of the panel and label heights. Create makes a new instance on each call.
 */
using UnityEngine;
using Holoville.HOTween;
using System;

/// <summary>
/// 개발팀 일동
/// </summary>
public class ThankListView : MonoBehaviour
{
    /// <summary>
    /// 감시의 말 리스트가 들어가야댐.
    /// </summary>
    public UILabel TextLbl;

    /// <summary>
    /// Label이 들어갈 ScrollView
    /// </summary>
    public UIScrollView scrollView;

    // ui 정의
    private IView view;

    /// <summary>
    /// Cached in Start from the scroll view, so that LateUpdate can read its clip offset.
    /// </summary>
    private UIPanel panel;

    // 반복 마지막 offset
    private float maxOffset;

    // 스크롤 속도 조정
    public float speed = 2.0f;

    // 사용자가 드래그 중일 경우 멈춰 주기 위해
    private bool dragging;

    public static ThankListView Create()
    {
        
        GameObject uiRoot = GameObject.Find("UI Root");
        if (uiRoot == null)
        {
            Util.LogError(uiRoot + " not found.");
            return null;
        }

        UnityEngine.Object obj = Resources.Load("UI/Menu/ThankListView");
        GameObject go = obj as GameObject;
        if (go == null)
        {
            Util.LogError("could not load ThankListView prefab");
            return null;
        }

        GameObject child = NGUITools.AddChild(uiRoot, go);
        if (child == null)
        {
            Util.LogError("could not instantiate ThankListView");
            return null;
        }

        return child.GetComponent<ThankListView>();
    }


    void Awake()
    {
        view = new View(gameObject, GlobalString.Text_ThankList, null, null);

        // 사용자 드래그시 Begin, End 상태 확인
        scrollView.onDragStarted = onDragScrollViewStarted;
        scrollView.onDragFinished = onDragScrollViewFinished;
    }

    void Start()
    {
       
        TextAsset ta = Resources.Load("Localization/ThankList") as TextAsset;
        TextLbl.text = ta.text;

        panel = scrollView.panel;
        // Lower bound for the clip offset's y; for example, a panel 600 high and a label 1400 high
        // give -2000.
        maxOffset = -(panel.height + TextLbl.height);

        
    }
        
    void LateUpdate()
    {
        if (dragging == false)
        {
       
            // Moves speed units upward each frame, so the scroll rate depends on the frame rate.
            scrollView.MoveRelative(new Vector3(0, speed, 0));
       
            float y = panel.clipOffset.y;

            // 마지막 offset을 계싼하여 끝까지 도달시 원점으로 돌림
            if (y > 0 || y < maxOffset)
             {
                // Once the offset falls outside zero to maxOffset, both the clip offset and the
                // scroll view's position are reset, so the text starts over.
                scrollView.panel.clipOffset = Vector2.zero;
                scrollView.transform.localPosition = Vector3.zero;
             }
        }
    }

    void onDragScrollViewStarted()
    {
        // Set by the drag callbacks wired in Awake; automatic scrolling stops until the drag ends.
        dragging = true;
    }
    void onDragScrollViewFinished()
    {
        dragging = false;
    }
}
