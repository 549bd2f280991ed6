/*
 * Shows the treasure-chest opening panel. A lazily created single instance plays either the
 * regular or the rare opening animation, then spins and scales in the item icon and its name.
 * ShowEffect fills in the icon, frame color and label, then starts PlayOpenAnim on that instance.
 * PlayOpenAnim waits for the animator to reach the OPEN_IDLE state before running the icon reveal.
 * The close button destroys the whole panel, so the next ShowEffect call builds a fresh one.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

/// <summary>
/// 秘宝箱を開けた時のビューです
/// </summary>
public class OpenTreasureView : MonoBehaviour
{
    /// <summary>秘宝IDです</summary>
    public int ItemID;

    /// <summary>閉じるボタンです</summary>
    public GameObject CloseBtn;

    /// <summary>レア秘宝のアニメです</summary>
    public GameObject RareAni;

    /// <summary>普通の秘宝のアニメです</summary>
    public GameObject RegularAni;

    /// <summary>秘宝アイコン(画像)です</summary>
    public UITexture Icon;

    /// <summary>アイコン名背景です</summary>
    public GameObject IconNameBg;

    /// <summary>アイコン名です</summary>
    public UILabel IconLabel;

    /// <summary>秘宝フレームです</summary>
    public UISprite IconFrame;

    /// <summary>唯一のインスタンス参照さんです</summary>
    private static OpenTreasureView mInstance = null;

    /// <summary>
    /// Hash of the layer-qualified idle state name reached after opening; PlayOpenAnim compares it
    /// against AnimatorStateInfo.nameHash, which hashes the same full path form.
    /// </summary>
    private int openIdleHash = Animator.StringToHash("Base Layer.OPEN_IDLE");

    /// <summary>
    /// 単一の参照さんを返しちゃうよ
    /// </summary>
    private static OpenTreasureView instance
    {
        get
        {
            // After Close destroys the panel, Unity's overloaded == makes mInstance compare equal
            // to null, so a new panel is instantiated here. If the prefab is missing or
            // instantiation fails, the null mInstance is returned.
            if (mInstance == null)
            {
                GameObject uiRootObj = GameObject.Find("UI Root");
                GameObject prefab = Resources.Load("UI/MapPlay/OpenTreasurePanel") as GameObject;
                if (prefab == null)
                {
                    Util.LogError("could not load card info prefab");
                    return mInstance;
                }

                GameObject instance = NGUITools.AddChild(uiRootObj, prefab);
                if (instance == null)
                {
                    Util.LogError("could not instantiate OpenTreasurePanel view");
                    return mInstance;
                }

                mInstance = instance.GetComponent<OpenTreasureView>();
            }

            return mInstance;
        }
    }

    public OpenTreasureView() { }

    /// <summary>
    /// 初期化しまっせ
    /// </summary>
    private void Awake()
    {
        // Registering here means a panel already placed in the scene also becomes the shared
        // instance, not only one built by the instance getter.
        mInstance = this;

        UIEventListener.Get(CloseBtn).onClick += Close;
    }

    /// <summary>
    /// ボタンを押したときに呼んでやって
    /// </summary>
    private void Close(GameObject g)
    {
        NGUITools.Destroy(gameObject);
    }

    private void Start()
    {

    }

    private void Update()
    {

    }

    /// <summary>
    /// 秘宝箱を開けた時に呼ばれるやで
    /// </summary>
    public static void ShowEffect(TreasureKind kind, int itemID, int amount)
    {
        ItemData itemData = DataStore.GetItemData(itemID);
        if (itemData != null)
        {
            // The icon and name background start at zero scale, so nothing shows until the reveal
            // action scales them to one after the opening animation.
            instance.IconNameBg.transform.localScale = Vector3.zero;
            instance.Icon.transform.localScale = Vector3.zero;
            ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, itemID, instance.Icon);
            instance.IconFrame.color = CardDataController.GetRankColor((byte)itemData.Rare);

            ItemData data = DataStore.GetItemData(itemID);
            if (data != null)
            {
                instance.IconLabel.text = string.Format("{0} X {1}", data.Name, amount);
            }

            System.Action directing = () =>
            {
                instance.Icon.gameObject.SetActive(true);
                instance.IconNameBg.SetActive(true);

                // A relative rotation of -360 * 6 = -2160 degrees spins the icon six full turns in
                // 0.3 seconds, the same length as the scale-in.
                HOTween.To(instance.Icon.transform, 0.3f, new TweenParms()
                    .Prop("localRotation", new Vector3(0, 0, -360 * 6), true)
                    .Ease(EaseType.Linear));
                TweenScale.Begin(instance.Icon.gameObject, 0.3f, Vector3.one);
                TweenScale.Begin(instance.IconNameBg, 0.3f, Vector3.one);
            };

            // Kinds other than Regular and Rare start no animation, so the icon stays at zero
            // scale.
            if (kind == TreasureKind.Regular)
            {
                // 砂
                instance.RegularAni.SetActive(true);
                instance.StartCoroutine(instance.PlayOpenAnim(instance.RegularAni.GetComponentInChildren<Animator>(), directing));
            }
            else if (kind == TreasureKind.Rare)
            {
                // 黄金
                instance.RareAni.SetActive(true);
                instance.StartCoroutine(instance.PlayOpenAnim(instance.RareAni.GetComponentInChildren<Animator>(), directing));
            }
        }
    }

    private System.Collections.IEnumerator PlayOpenAnim(Animator animator, System.Action onComplete)
    {
        animator.Play("OPEN");

        AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);

        // Polls once per frame. The reveal runs only after layer 0 reports OPEN_IDLE, so an
        // animator that never reaches that state never shows the icon.
        while (info.nameHash != openIdleHash)
        {
            info = animator.GetCurrentAnimatorStateInfo(0);
            yield return null;
        }

        onComplete();
    }
}
