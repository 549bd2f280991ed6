/*
 * Shows the cards won from a gacha draw, one card at a time. createGachaResultView instantiates
 * the panel prefab and gives it the card ids, hint flags and finish callback. Start then wires the
 * animation-event handlers, picks the greeting voices and lines from the card count and the
 * player's gender, and preloads the background, the greetings and each card's texture and voice
 * before the opening animation plays. Dragging the cup right past DragRange and releasing it
 * tweens the cup to CupTargetPos and reveals the first card. Touches during an ED_Loop state then
 * step through the remaining cards, showing a pending hint popup first, and the callback runs
 * after the last card.
 */
using System;
using System.Collections;
using Holoville.HOTween;
using UnityEngine;

public class GachaResultView : MonoBehaviour
{
    #region Animation
    /// <summary>
    /// Lv1ガシャ結果アニメーション．
    /// </summary>
    private const string Lv1Ani = "Lottery_A_ED1";
    /// <summary>
    /// Lv2ガシャ結果アニメーション．
    /// </summary>
    private const string Lv2Ani = "Lottery_A_ED2";
    /// <summary>
    /// Lv3ガシャ結果アニメーション．
    /// </summary>
    private const string Lv3Ani = "Lottery_A_ED3";
    #endregion
    
    #region SerializeField
    /// <summary>
    /// ガシャアニメーター．
    /// </summary>
    public Animator animator;

    /// <summary>
    /// ガシャトップレアリティスプライトアトラス．
    /// </summary>
    public UISprite gemSprites;

    /// <summary>
    /// カードテクスチャ（現在配列の先頭しか使っていない）．
    /// </summary>
    public UITexture[] cardTextures;

    /// <summary>
    /// カード会話ラベル．
    /// </summary>
    public UILabel conversationLabel;

    /// <summary>
    /// 画面タッチトリガー．
    /// </summary>
    public GameObject touchTrigger;

    /// <summary>
    /// 画面タッチボックス．
    /// </summary>
    public BoxCollider touchTriggerBox;

    /// <summary>
    /// 背景テクスチャ．
    /// </summary>
    public UITexture BgTexture;

    /// <summary>
    /// アニメーション制御クラス．
    /// </summary>
    public CardRefineSpAniCtrl AniCtrl;

    /// <summary>
    /// 背景オブジェクト１
    /// </summary>
    public GameObject Bg1Obj;
    
    /// <summary>
    /// 背景オブジェクト２
    /// </summary>
    public GameObject Bg2Obj;

    /// <summary>
    /// コップオブジェクト
    /// </summary>
    public GameObject CupObj;

    /// <summary>
    /// 下側の会話テキスト
    /// </summary>
    public UILabel BelowTalkLbl;
    
    /// <summary>
    /// 上側の会話テキスト
    /// </summary>
    public UILabel AboveTalkLbl;

    /// <summary>
    /// Greeting voice names set by SetTalkSound: AboveSoundPath is the owner's line and
    /// BelowSoundPath the boy's or girl's line. preload queues both, and DoBeginTalkTrigger plays
    /// one of them.
    /// </summary>
    private string AboveSoundPath;

    private string BelowSoundPath;

    /// <summary>
    /// 男の子キャラオブジェクト
    /// </summary>
    public GameObject MaleObj;
    
    /// <summary>
    /// 女の子キャラオブジェクト
    /// </summary>
    public GameObject FemaleObj;
    
    #endregion
    
    /// <summary>
    /// 表示中カードインデックス．
    /// </summary>
    private int currentCardIndex;

    /// <summary>
    /// 獲得カード配列．
    /// </summary>
    private int[] cards;

    /// <summary>
    /// ヒントフラグ配列．
    /// </summary>
    private bool[] hintFlag;

    /// <summary>
    /// 獲得カード閲覧終了後のコールバック．
    /// </summary>
    private Action callback;

    /// <summary>
    /// ヒント表示フラグ．
    /// </summary>
    private bool mIsHint = false;

    #region Move
    /// <summary>
    /// ドラッグ可能判定距離．
    /// </summary>
    public float DragRange = 80f;
    
    /// <summary>
    /// ドラッグ中判定
    /// </summary>
    private bool isDragging = false;
    
    /// <summary>
    /// コップ移動の座標保持用 座標
    /// </summary>
    private readonly Vector3 CupTargetPos = new Vector3(465f, -272f, 0f);
    
    /// <summary>
    /// コップ移動の座標保持用 元位置
    /// </summary>
    private readonly Vector3 CupOriginalPos = new Vector3(-231f, -272f, 0f);

    /// <summary>
    /// コップ移動のTweener
    /// </summary>
    private Tweener CupTweener;
    
    /// <summary>
    /// 移動方向確認用
    /// </summary>
    private eDir tempDir = eDir.None;

    /// <summary>
    /// Sign of the most recent drag delta, as recorded by FindCurrentDir; it is None only before
    /// the first drag. OnCupPress reveals a card only when this is Right at release.
    /// </summary>
    private enum eDir
    {
        None,
        Left,
        Right,
    }
    #endregion
    
    /// <summary>
    /// 規定距離以上ドラッグしたか判定
    /// </summary>
    private bool isOutOfDragRange = false;

    /// <summary>
    /// Set when the slide sound plays at the start of a drag, so the sound plays once per drag. It
    /// is cleared only when a release tweens the cup back.
    /// </summary>
    private bool bSlideSoundPlay;

    /// <summary>
    /// Screen wrapper built in Start with preload() as its iterator; its OnShow handler starts the
    /// opening animation.
    /// </summary>
    private IView view;

    /// <summary>
    /// Cup tween speed in localPosition units per second. GetDurationTime divides the remaining x
    /// distance by this value, so a full trip from -231 to 465 takes 696 / 1000 = 0.696 s.
    /// </summary>
    public float MoveSpeed = 1000f;
    
    /// <summary>
    /// ガシャ結果ビュー生成関数．
    /// </summary>
    /// <param name="kind">ガシャ種別</param>
    /// <param name="cards">獲得カード</param>
    /// <param name="hintFlag">ヒントフラグ配列</param>
    /// <param name="callback">カード閲覧終了後に呼ばれるコールバック</param>
    public static void createGachaResultView(CardGachaKind kind, int[] cards, bool[] hintFlag, Action callback)
    {
        // The panel is parented under the object named "UI Root". Each failure below logs an error
        // and returns before the cards and callback are stored.
        var uiRootObject = GameObject.Find("UI Root");
        var prefab = Resources.Load("UI/Gacha/GachaResultPanel") as GameObject;
        if (prefab == null)
        {
            Util.LogError("could not load gacha result prefab");
            return;
        }

        var viewObject = NGUITools.AddChild(uiRootObject, prefab);
        if (viewObject == null)
        {
            Util.LogError("could not instantiate gacha result view");
            return;
        }

        var view = viewObject.GetComponent<GachaResultView>();
        if (view == null)
        {
            Util.LogError("could not get gacha result view from object");
            return;
        }

        // These fields must be set before Start runs, which Unity does after instantiation
        // returns, because SetTalkSound and preload in Start read cards.
        view.cards = cards;
        view.callback = callback;
        view.hintFlag = hintFlag;
    }
    
    /// <summary>
    /// オープニングアニメーションを再生する．
    /// </summary>
    private void play()
    {
        // Start deactivates the animator, so it is reactivated here. The zero-time Update
        // evaluates it once before the opening state is requested.
        animator.gameObject.SetActive(true);
        animator.Update(0f);
        animator.Play("Lottery_A_OP");
    }
    
    /// <summary>
    /// Voice asset name of the card on screen. setupCurrentCard sets it, and PlayTalkSound plays it
    /// when AniCtrl raises TriggerAct1.
    /// </summary>
    string SoundPath = string.Empty;
    
    /// <summary>
    /// 初期化
    /// </summary>
    void Start()
    {
        // 背景チェンジ
        AniCtrl.TriggerTargetAct += (id) =>
        {
            // Animation events pick the backdrop: id 0 shows Bg1Obj and any other id shows Bg2Obj,
            // so exactly one of the two is active.
            Bg1Obj.SetActive(id == 0);
            Bg2Obj.SetActive(id != 0);
        };
        
        // 会話の再生
        AniCtrl.TriggerTalkAct += DoBeginTalkTrigger;
        // 会話を始める時の最初の言葉
        AniCtrl.TriggerAct1 += () =>
        {
            PlayTalkSound();
        };
        
        // アニメーション設置音
        AniCtrl.TriggerPlayCatch += () =>
        {
            App.playSound(AudioBox.instance.Catch01Sound);
        };
        // 歓声を再生
        AniCtrl.TriggerPlayCheer += (lv) =>
        {
            // Levels other than 1, 2 or 3 play no cheer. TriggerPlayGet below uses the same
            // mapping for its sounds.
            switch (lv)
            {
            case 1:
                App.playSound(AudioBox.instance.Cheer01Sound);
                break;
            case 2:
                App.playSound(AudioBox.instance.Cheer02Sound);
                break;
            case 3:
                App.playSound(AudioBox.instance.Cheer03Sound);
                break;
            }
        };
        // 獲得時の効果音
        AniCtrl.TriggerPlayGet += (lv) =>
        {
            switch (lv)
            {
            case 1:
                App.playSound(AudioBox.instance.Get01Sound);
                break;
            case 2:
                App.playSound(AudioBox.instance.Get02Sound);
                break;
            case 3:
                App.playSound(AudioBox.instance.Get03Sound);
                break;
            }
        };
        
        // onClick is assigned, replacing any earlier handler, while the cup listeners are added
        // with +=.
        UIEventListener.Get(touchTrigger).onClick = onScreenTouch;
        
        UIEventListener.Get(CupObj).onDrag += OnCupDrag;
        UIEventListener.Get(CupObj).onPress += OnCupPress;

        // 初期状態でアニメーターを無効にしてこの後動かない状態にする
        animator.gameObject.SetActive(false);

        // Must run before preload executes, because preload queues AboveSoundPath and
        // BelowSoundPath, which are set here.
        SetTalkSound();
        
        view = new View(gameObject, string.Empty, null, preload());
        // OnShow runs the same opening steps as play(), which preload also schedules once loading
        // ends.
        view.OnShow += () =>
        {
            animator.gameObject.SetActive(true);
            animator.Update(0f);
            animator.Play("Lottery_A_OP");
        };
    }
    
    private void DoBeginTalkTrigger(int id)
    {
        string path = string.Empty;
        // Talk event id 1 selects the player character's line, and every other id selects the
        // owner's line. Only the cached clip is used, so a clip that is not loaded is logged and
        // nothing plays.
        if (id == 1)
        {
            path = BelowSoundPath;
        }
        else
        {
            path = AboveSoundPath;
        }
        
        AudioClip clip = AssetLoader.getGachaCachedSound(path);
        if (clip != null)
        {
            App.playSound(clip);   
        }
        else
        {
            Util.Log("audioClip null : " + path);
        }
    }

    /// <summary>
    /// 会話用の音声をセット
    /// </summary>
    private void SetTalkSound()
    {
        // Gender 1 shows the boy and uses the Boy voices; every other value shows the girl.
        MaleObj.SetActive(DataStore.player.Gender == 1);
        FemaleObj.SetActive(DataStore.player.Gender != 1);
        
        // A single card picks the _01 set, and any other count, including zero, picks the _02 set.
        // For example, ten cards with gender 2 give Gacha_Owner_02 with GachaTalk4 above and
        // Gacha_Girl_02 with GachaTalk6 below.
        if (cards.Length == 1)
        {
            AboveSoundPath = "Gacha_Owner_01";
            AboveTalkLbl.text = GlobalString.GachaTalk1;
            
            if (DataStore.player.Gender == 1)
            {
                BelowSoundPath = "Gacha_Boy_01";
                BelowTalkLbl.text = GlobalString.GachaTalk2;
            }
            else
            {
                BelowSoundPath = "Gacha_Girl_01";
                BelowTalkLbl.text = GlobalString.GachaTalk3;
            }
        }
        else
        {
            AboveSoundPath = "Gacha_Owner_02";
            AboveTalkLbl.text = GlobalString.GachaTalk4;
            
            if (DataStore.player.Gender == 1)
            {
                BelowSoundPath = "Gacha_Boy_02";
                BelowTalkLbl.text = GlobalString.GachaTalk5;
            }
            else
            {
                BelowSoundPath = "Gacha_Girl_02";
                BelowTalkLbl.text = GlobalString.GachaTalk6;
            }
        }
    }
    
    private void FindCurrentDir(Vector2 movePos)
    {
        // A delta of exactly zero counts as Left. So if the last drag step had zero x movement,
        // the release returns the cup instead of revealing the card.
        if (movePos.x > 0)
        {
            if (tempDir != eDir.Right)
            {
                tempDir = eDir.Right;
            }
        }
        else
        {
            if (tempDir != eDir.Left)
            {
                tempDir = eDir.Left;
            }
        }

        // Only x follows the drag; y is pinned to the cup's rest row and z to 0.
        CupObj.transform.localPosition = new Vector3(CupObj.transform.localPosition.x + movePos.x, CupOriginalPos.y, 0f);
    }
    
    void OnCupPress(GameObject obj, bool state)
    {
        // Only releases are handled. A release reveals the card only if the last drag step moved
        // right and the cup ended at least DragRange past its rest x; any other release tweens the
        // cup back.
        if (!state)
        {
            if (tempDir == eDir.Right && isOutOfDragRange)
            {
                // isDragging makes OnCupDrag ignore input from here on, and only a later release
                // that takes the return branch clears it. The card is set up in OnComplete, so the
                // reveal starts once the cup reaches CupTargetPos.
                isDragging = true;
                isOutOfDragRange = false;
                TweenParms parms = new TweenParms().Prop("localPosition", CupTargetPos).OnComplete(() =>
                {
                    setupCurrentCard(cards[currentCardIndex], hintFlag[currentCardIndex]);
                });
                CupTweener = HOTween.To(CupObj.transform, GetDurationTime(CupTargetPos), parms);
            }
            else
            {
                TweenParms parms = new TweenParms().Prop("localPosition", CupOriginalPos);
                // Any running cup tween is killed before the return tween, so the two do not both
                // drive localPosition.
                if (CupTweener != null)
                {
                    CupTweener.Kill();
                }
                CupTweener = HOTween.To(CupObj.transform, GetDurationTime(CupOriginalPos), parms);
                isDragging = false;
                // Clearing bSlideSoundPlay lets the next drag play the slide sound again.
                bSlideSoundPlay = false;
            }
        }
    }

    private float GetDurationTime(Vector3 target)
    {
        // The duration depends only on the remaining x distance, so a cup already at the target x
        // gets duration 0.
        float dis = Mathf.Abs(target.x - CupObj.transform.localPosition.x);

        return dis / MoveSpeed;
    }
    
    void OnCupDrag(GameObject obj, Vector2 movePos)
    {
        if (isDragging)
        {
            return;
        }
        
        if (!bSlideSoundPlay)
        {
            bSlideSoundPlay = true;
            App.playSound(AudioBox.instance.Slide04Sound);
        }
        
        FindCurrentDir(movePos);

        // With the cup resting at -231 and DragRange 80, the threshold is -151. A cup at -140 is
        // out of range; a cup at -160 is not.
        isOutOfDragRange = CupObj.transform.localPosition.x >= (CupOriginalPos.x + DragRange);
    }

    /// <summary>
    /// プリロード． プリロード終了後に再生を行う．
    /// </summary>
    /// <returns>プリロードイタレータ</returns>
    private IEnumerator preload()
    {
        // プリロードするもの
        var group = new CallbackGroup()
            .add<string, Texture2D>(AssetLoader.loadUiBackground, "UI_bg_player", (texture) =>
                {
                    // The background is applied as soon as it arrives. Each callback in the group
                    // returns whether its asset loaded.
                    var textureReference = texture;
                    BgTexture.mainTexture = textureReference;
                    return textureReference != null;
                });

        group.add<string, AudioClip>(AssetLoader.loadGachaSound, AboveSoundPath, (clip)=>
            {
                return clip != null;
            });
        
        group.add<string, AudioClip>(AssetLoader.loadGachaSound, BelowSoundPath, (clip)=>
            {
                return clip != null;
            });
        
        // Each won card adds its texture and its voice clip, so a ten-card draw queues 20 loads
        // besides the three above.
        for (var i = 0; i < cards.Length; i++)
        {
            var cardData = DataStore.GetCardData(cards[i]);
            group.add<string, Texture2D>(AssetLoader.loadCardTexture, cardData.RoleTextureName, (texture) =>
                {
                    return texture != null;
                });
            
            group.add<string, AudioClip>(AssetLoader.loadGachaSound, cardData.RoleInstanceName, (clip) =>
                {
                    return clip != null;
                });
        }
        
        // プリロード待機
        var wait = AssetLoader.waitGroupComplete(group);
        // Stepping the group's enumerator by hand and yielding each Current keeps this coroutine
        // suspended until the whole group completes.
        while (wait.MoveNext())
        {
            yield return wait.Current;
        }

        // 画面が切り替わったタイミングで再生する．
        App.runAtNextFrame(() =>
            {
                play();
            }
        );
    } 
    
    /// <summary>
    /// cardidに対応するカードをセットアップする．
    /// </summary>
    /// <param name="cardid">カードのid</param>
    /// <param name="hintFlag">ヒントを出すかどうか</param>
    private void setupCurrentCard(int cardid, bool hintFlag)
    {
        // テクスチャ削除する
        setTexture(null);
        // The previous card's texture is cleared and all sound stopped first, so nothing from the
        // last card lingers while the new texture loads asynchronously.
        App.stopSound();
        
        var se_path_string = "";
        var ani_type = "";

        // カード種別を取得する．
        var card_data = DataStore.GetCardData(cardid);
        // A card id with no data gets the lowest result: the GET02 sprite and Lv1Ani. It skips the
        // texture load and the hint check, leaving mIsHint unchanged.
        if (card_data == CardData.Null)
        {
            // ぬるぽの時は上下ハズレ
            se_path_string = "Loty_GET02";
            ani_type = Lv1Ani;
        }
        else
        {
            // Rank 3 or below gives Lv2Ani, and rank 4 and above gives Lv3Ani. A hint is pending
            // only for rank 4 or above with its flag set: rank 5 with true sets mIsHint, but rank
            // 3 with true does not.
            if (card_data.Rank <= 3)
            {
                se_path_string = "Loty_GET03";
                ani_type = Lv2Ani;
            }
            else
            {
                se_path_string = "Loty_GET04";
                ani_type = Lv3Ani;
            }

            AssetLoader.loadCardTexture(card_data.RoleTextureName, setTexture);
            mIsHint = (card_data.Rank >= 4) && hintFlag;
        }

        // 文字列をセット
        gemSprites.spriteName = se_path_string;
        // se_path_string names the gem sprite shown here; MakePixelPerfect resizes the widget to
        // that sprite.
        gemSprites.MakePixelPerfect();
        
        // 会話
        int talkId = card_data.GetTalk;
        // A missing talk entry clears the label, so the previous card's text is not left behind.
        NpcTalkData data = DataStore.GetNPCTalkData(talkId);
        if (data != null)
        {
            conversationLabel.text = data.TalkData;
        }
        else
        {
            conversationLabel.text = string.Empty;
        }
        
        // 音声
        SoundPath = card_data.RoleInstanceName;

        // これで演出可
        Action act = () => 
        {
            animator.Update(0.0f);
            animator.Play(ani_type);
        };

        // The result animation starts only once the voice is dealt with. If the clip is cached, it
        // starts at once; otherwise it starts after loadGachaSound calls back, whatever clip that
        // returns. Either way, the animation's talk event comes after the load.
        AudioClip rClip = AssetLoader.getGachaCachedSound(SoundPath);

        if (rClip == null)
        {
            AssetLoader.loadGachaSound(SoundPath, (AudioClip clip) =>
            {
                act();
            });
        }
        else
        {
            act();   
        }

    }
    
    /// <summary>
    /// テクスチャーをセットする
    /// </summary>
    /// <param name="texture">Texture.</param>
    private void setTexture(Texture texture)
    {
        // A null array is ignored. Every non-null texture slot gets the same texture, and null
        // slots are skipped.
        if (cardTextures == null)
        {
            return;
        }
        
        foreach (var t in cardTextures)
        {
            if(t)t.mainTexture = texture;
        }

    }

    /// <summary>
    /// 画面が押された時の反応
    /// </summary> 
    private void onScreenTouch(GameObject obj)
    {
        // A pending hint is shown first. Closing it clears mIsHint and advances through
        // TouchTrigger, so a rank 4+ card with a hint needs one touch to open the hint, and
        // closing the hint advances.
        if (mIsHint)
        {
            ShowHint();
        }
        else
        {
            // 次に切り替わる
            TouchTrigger();
        }
    }

    private void PlayTalkSound()
    {
        // Plays the current card's voice from the cache only; setupCurrentCard holds back the
        // animation until that voice's load has returned.
        AudioClip clip = AssetLoader.getGachaCachedSound(SoundPath);
        if (clip != null)
        {
            App.playSound(clip);
        }
        else
        {
            Util.Log("Gacha PlayTalkSound Not Found Audio");
        }
    }

    /// <summary>
    /// カードに触った時のイベント
    /// </summary>
    private void TouchTrigger()
    {
        // タッチトリガー反応域ここまで
        AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
        // Touches do nothing unless layer 0 is in one of the three result loop states, so touches
        // during the reveal are ignored. Example with three cards: the cup reveals index 0,
        // touches advance to 1 and 2, and the next touch makes the index 3 and invokes callback
        // instead.
        if (state.IsName("ED_Loop1") || state.IsName("ED_Loop2") || state.IsName("ED_Loop3"))
        {
            // 次のカードを表示．
            if ((++currentCardIndex) >= cards.Length)
            {
                // 表示終了．
                callback();

                return;
            }

            // セットアップ予約．
            setupCurrentCard(cards[currentCardIndex], hintFlag[currentCardIndex]);
        }
    }
    
    /// <summary>
    /// ヒントポップアップを表示する．
    /// </summary>
    private void ShowHint()
    {
        // The close action clears mIsHint before calling TouchTrigger, so later touches are no
        // longer routed to ShowHint.
        CardDetailHint.CreateShowDataByID(
            cards[currentCardIndex],
            0,
            1,
            () => 
            {
                mIsHint = false;
                TouchTrigger();
            },
            null
        );
    }
}
