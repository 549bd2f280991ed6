/*
 * Displays the tavern screen and turns its clicks, drags and tab changes into events, while public
 * setters such as SetCharacters and SetNpcMessage push data into the widgets. Create first builds
 * a TavernRepository, and only after its initial load succeeds does it instantiate the panel and
 * bind a TavernPresenter to it. Awake wires the NGUI listeners and remembers the current main
 * background, so leaving the screen can restore it. LateUpdate redraws the countdown label only
 * when the remaining seconds change.
 */
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// 錬金術師の居酒屋UIのカウンターと呼ばれる表示UI切り替えのイベントをプレセンターへディスパッチする。
/// </summary>
public class TavernView : MonoBehaviour, ITavernView
{
    public List<GameObject> ClassTabs;
    public List<ExploreCharacter> CharacterBtns;
    public List<GameObject> Anchors;
    public GameObject NpcTalk;
    public GameObject GetNewCharacter;
    public UILabel TimeLabel;
    public UILabel TipLabel;
    public UILabel ResetItemInfoLabel;
    public List<GameObject> CharactersAni;

    private static TavernView mInstance = null;
    private IView view;
    public UITexture background;

    /// <summary>
    /// Starts as Thief, so a first SetCharacterClassKind(Thief) call leaves the character
    /// animations as the prefab set them.
    /// </summary>
    private CharacterClassKind currentClassKind = CharacterClassKind.Thief;

    /// <summary>
    /// Index into ClassTabs for swipe navigation. Only OnSlide changes it; tab clicks leave it
    /// alone.
    /// </summary>
    private int pageIndex = 0;

    private string FromBgName = string.Empty;

    /// <summary>
    /// Holds only the most recent drag delta, which OnSlide reads when the drag leaves the panel.
    /// </summary>
    private Vector2 dragDelta = Vector2.zero;

    /// <summary>
    /// 呼び出し元へアサートテーブルで通知する
    /// </summary>
    public event Action OnTimeResetCharacter;

    /// <summary>
    /// 呼び出し元へアサートテーブルで通知する
    /// </summary>
    public event Action<CharacterClassKind> OnSwitchClass;

    /// <summary>
    /// 呼び出し元へアサートテーブルで通知する
    /// </summary>
    public event Action<int> OnCharacterInfo;

    /// <summary>
    /// 呼び出し元へアサートテーブルで通知する
    /// </summary>
    public event Action<int, int> OnBuyCharacter;

    /// <summary>
    /// 呼び出し元へアサートテーブルで通知する
    /// </summary>
    public event Action OnResetCharacter;

    public bool CanUpdateCharacter { get; set; }

    // Use this for initialization
    private void Awake()
    {
        ItemData tmpData = DataStore.GetItemData(10503001);
        // The tip text takes the reset item's name, the number 10 and the store-coin label, in
        // that order.
        this.TipLabel.text = string.Format(GlobalString.UseItemResetExploreCharacter, tmpData.Name, 10, GlobalString.StoreCoin);
        for (int i = 0; i < ClassTabs.Count; i++)
        {
            UIEventListener.Get(ClassTabs[i]).onClick = OnClickClassTabs;
        }

        for (int i = 0; i < CharacterBtns.Count; i++)
        {
            UIEventListener.Get(CharacterBtns[i].gameObject).onClick = OnClickCharacterBtn;
            // Clicking the portrait asks for character info, while clicking its price button
            // starts a purchase. Both handlers read their data from components on the clicked
            // object.
            UIEventListener.Get(CharacterBtns[i].Price).onClick = OnClickBuyCharacterBtn;
        }

        UIEventListener.Get(this.GetNewCharacter).onClick = this.OnClickResetBtn;

        UIEventListener.Get(this.gameObject).onDrag = this.OnPanelDrag;
        UIEventListener.Get(this.gameObject).onDragOut = this.OnSlide;

        // Remembers the texture name currently on the main background. OnShow replaces that
        // texture, and SetFromBg reloads it by this name on back.
        this.FromBgName = MainUI.instance.Background.GetComponent<UITexture>().mainTexture.name;

        view = new View(this.gameObject, GlobalString.Tavern, this.OnShow);
        view.OnShow += ()=>
            {
                this.OnShow();
            };
        view.OnBack += ()=>
            {
                this.OnBack();
            };
        mInstance = this;
    }

    private void Start()
    {
    }

    private void OnShow()
    {
        // Activates the panel and puts the tavern texture onto the shared main background.
        this.gameObject.SetActive(true);

        UITexture b = MainUI.instance.Background.GetComponent<UITexture>();
        b.mainTexture = this.background.mainTexture;
    }

    private void OnBack()
    {
        this.SetFromBg();
        this.view.Close();
    }

    private void SetFromBg()
    {
        // An empty name means there is nothing to restore, so the background keeps the tavern
        // texture.
        if (this.FromBgName != String.Empty)
        {
            AssetLoader.loadUiBackground(this.FromBgName, (Texture2D texture) =>
            {
                UITexture bg = MainUI.instance.Background.GetComponent<UITexture>();
                bg.mainTexture = texture;
            });
        }
    }

    private void OnPanelDrag(GameObject go, Vector2 delta)
    {
        this.dragDelta = delta;
    }

    private void OnSlide(GameObject g)
    {
        // Positive x moves to the previous tab and negative x to the next, wrapping around.
        // Example with four tabs: pageIndex 0 dragged right gives -1, which wraps to 3. A zero
        // delta re-selects the current tab.
        if (this.dragDelta.x > 0)
        {
            this.pageIndex--;
        }
        else if (this.dragDelta.x < 0)
        {
            this.pageIndex++;
        }

        if (this.pageIndex < 0)
        {
            this.pageIndex = this.ClassTabs.Count - 1;
        }

        if (this.pageIndex >= this.ClassTabs.Count)
        {
            this.pageIndex = 0;
        }

        // Goes through the same path as a tab click, so the sound plays and OnSwitchClass is
        // raised.
        this.OnClickClassTabs(this.ClassTabs[this.pageIndex]);
    }

    /// <summary>
    /// クラスタブをクリックした時、探索キャラを切り替える。
    /// </summary>
    /// <param name="g">クラスタブGameObject</param>
    private void OnClickClassTabs(GameObject g)
    {
        // While no listener is attached to OnSwitchClass nothing happens, not even the sound.
        if (g && this.OnSwitchClass != null)
        {
            App.playSound(AudioBox.instance.Btn02Sound);
            ExploreCharacterClass component = g.GetComponent<ExploreCharacterClass>();
            if (component)
            {
                this.OnSwitchClass(component.characterClassKind);
            }
        }
    }

    /// <summary>
    /// 探索キャラ枠のボタンを押したとき
    /// </summary>
    private void OnClickCharacterBtn(GameObject g)
    {
        if (g && this.OnCharacterInfo != null)
        {
            ExploreCharacter component = g.GetComponent<ExploreCharacter>();
            if (component)
            {
                this.OnCharacterInfo(component.CharacterID);
            }
        }
    }

    private void OnClickResetBtn(GameObject g)
    {
        App.playSound(AudioBox.instance.Btn04Sound);

        if (this.OnResetCharacter != null)
        {
            this.OnResetCharacter();
        }
    }

    /// <summary>
    /// 探索キャラに含まれる起用ボタンを押したとき。
    /// </summary>
    private void OnClickBuyCharacterBtn(GameObject g)
    {
        if (g && this.OnBuyCharacter != null)
        {
            PriceComponent component = g.GetComponent<PriceComponent>();
            if (component)
            {
                // Index and ItemID were put on the PriceComponent by SetCharacters, and ItemID
                // holds the character ID there.
                this.OnBuyCharacter(component.Index, component.ItemID);
            }
        }
    }

    /// <summary>
    /// NpcMessageを入れる。
    /// </summary>
    /// <param name="s">入れる文字列</param>
    public void SetNpcMessage(string s)
    {
        // Writes to the first UILabel found under NpcTalk.
        this.NpcTalk.GetComponentInChildren<UILabel>().text = s;
    }

    /// <summary>
    /// 0番目はSシル1番目はSサリバン2番目はSロキ 探索キャラボタンにSprite及びそのキャラが起用済みかどうかの表示も行う
    /// </summary>
    /// <param name="exploreCharacters">キャラクター一覧</param>
    public void SetCharacters(List<ExploreCharacterType> exploreCharacters)
    {
        // Every button is first reset to an empty, white, clickable state, so leftovers from the
        // previous class disappear. Then each button with a matching list entry is filled in.
        // Buttons beyond the list count keep the reset state with Index -1.
        for (int i = 0; i < this.CharacterBtns.Count; i++)
        {
            //キャラクターのSprite
            UITexture objectTexture = this.CharacterBtns[i].CharacterSprite.GetComponent<UITexture>();
            if (objectTexture != null)
            {
                objectTexture.mainTexture = null;
                objectTexture.GetComponent<UIWidget>().color = Color.white;
                this.CharacterBtns[i].collider.enabled = true;
                this.CharacterBtns[i].ButtonBackground.color = Color.white;
            }

            //起用ボタン
            PriceComponent priceComponent = this.CharacterBtns[i].Price.GetComponent<PriceComponent>();
            if (priceComponent != null)
            {
                priceComponent.Price = 0;
                priceComponent.Index = -1;
                priceComponent.ItemID = 0;
                priceComponent.collider.enabled = true;
                priceComponent.PriceLabel.color = Color.yellow;
            }

            if (i < exploreCharacters.Count)
            {
                this.CharacterBtns[i].CharacterID = exploreCharacters[i].ID;
                //画像取得
                CardData cd = DataStore.GetCardData(exploreCharacters[i].ID);
                if (cd != null)
                {
                    ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, cd.RoleTextureName, objectTexture);
                    CardDataController.SetFrame(eFrameSpKind.card, cd.Rank, this.CharacterBtns[i].FrameSp);
                }
                objectTexture.MakePixelPerfect();

                //起用ボタンにデータのセット。
                if (priceComponent != null)
                {
                    priceComponent.Currency = exploreCharacters[i].Currency;
                    priceComponent.Index = i;
                    priceComponent.Price = exploreCharacters[i].Price;
                    priceComponent.ItemID = exploreCharacters[i].ID;
                }

                //起用済みかどうかを見て、表示を切り替える。
                if (exploreCharacters[i].Recruited == true)
                {
                    // Recruited entries are greyed out, show the recruited label and lose their
                    // price collider, so they can no longer be bought. Otherwise a red price marks
                    // a cost the player cannot pay in that currency.
                    this.CharacterBtns[i].ButtonBackground.color = Color.gray;
                    objectTexture.GetComponent<UIWidget>().color = Color.gray;
                    priceComponent.PriceLabel.text = GlobalString.Text_Recruited;
                    priceComponent.collider.enabled = false;
                }
                else if (DataStore.NotEnoughMoney(exploreCharacters[i].Currency, exploreCharacters[i].Price))
                {
                    priceComponent.PriceLabel.color = Color.red;
                }
            }
        }
    }

    /// <summary>
    /// メッセージボードへメッセージを表示する。
    /// </summary>
    /// <param name="s">メッセージ</param>
    public void ShowMessage(string s)
    {
        CentralMsg.ShowMsg(s);
    }

    /// <summary>
    /// クラスのタブの色を変更する。
    /// </summary>
    /// <param name="kind">キャラクタークラス</param>
    private void SetClassTabColor(CharacterClassKind kind)
    {
        for (int i = 0; i < this.ClassTabs.Count; i++)
        {
            ExploreCharacterClass component = this.ClassTabs[i].GetComponent<ExploreCharacterClass>();
            if (component)
            {
                if (component.characterClassKind == kind)
                {
                    // The selected class gets a distinct label color, and every other tab gets
                    // white.
                    component.LabelColor = new Color32(0, 219, 255, 255);
                }
                else
                {
                    component.LabelColor = Color.white;
                }
            }
        }
    }

    /// <summary>
    /// 職業タブの色とキャラアニメーションを切り替える処理
    /// </summary>
    public void SetCharacterClassKind(CharacterClassKind kind)
    {
        this.SetClassTabColor(kind);

        //アニメーションの切り替え
        if (this.currentClassKind != kind)
        {
            // Animations switch only when the class actually changes. All of them are hidden, then
            // one is shown by fixed position (Warrior 0, Fighter 1, Mage 2, Thief 3). Any other
            // kind leaves all of them hidden.
            currentClassKind = kind;
            for (int i = 0; i < this.CharactersAni.Count; i++)
            {
                this.CharactersAni[i].SetActive(false);
            }

            switch (kind)
            {
                case CharacterClassKind.Warrior:
                    this.CharactersAni[0].SetActive(true);
                    break;
                case CharacterClassKind.Fighter:
                    this.CharactersAni[1].SetActive(true);
                    break;
                case CharacterClassKind.Mage:
                    this.CharactersAni[2].SetActive(true);
                    break;
                case CharacterClassKind.Thief:
                    this.CharactersAni[3].SetActive(true);
                    break;
            }
        }
    }

    /// <summary>
    /// リセットアイテムのカウントを表示する
    /// </summary>
    /// <param name="count">カウント数</param>
    public void SetResetItemCount(int count)
    {
        ItemData itemData = DataStore.GetItemData(10503001);

        this.ResetItemInfoLabel.text = string.Format(GlobalString.ResetItemName, itemData.Name, count);
    }

    private static TavernView instance
    {
        get
        {
            // Instantiates the panel under UI Root when no instance is registered. Each failing
            // step logs an error and returns null.
            if (mInstance == null)
            {
                GameObject uiRootObj = GameObject.Find("UI Root");
                if (uiRootObj == null)
                {
                    Util.LogError("UI Root not found.");
                    return null;
                }

                GameObject prefab = Resources.Load("UI/Tavern/TavernPanel") as GameObject;
                if (prefab == null)
                {
                    Util.LogError("could not load TavernPanel prefab");
                    return null;
                }

                GameObject instance = NGUITools.AddChild(uiRootObj, prefab);
                if (instance == null)
                {
                    Util.LogError("could not instantiate TavernPanel");
                    return null;
                }

                mInstance = instance.GetComponentInChildren<TavernView>();
            }

            return mInstance;
        }
    }

    public static void Create()
    {
        TavernRepository tavernRepository = null;
        // The variable is declared first so the lambda can capture it. The lambda reads it when
        // the load callback runs after a successful tavern reply. Only then is the panel created
        // and handed, together with the repository, to a new TavernPresenter.
        tavernRepository = new TavernRepository(() =>
        {
            GameObject uiRootObj = GameObject.Find("UI Root");
            if (uiRootObj == null)
            {
                Util.LogError("UI Root not found.");
                return;
            }
            GameObject prefab = Resources.Load("UI/Tavern/TavernPanel") as GameObject;
            if (prefab == null)
            {
                Util.LogError("could not load TavernPanel prefab");
                return;
            }
            GameObject instance = NGUITools.AddChild(uiRootObj, prefab);
            if (instance == null)
            {
                Util.LogError("could not instantiate TavernPanel");
                return;
            }
            // The view is looked up through the ITavernView interface among the children of the
            // new panel.
            ITavernView view = instance.GetComponentInChildren(typeof(ITavernView)) as ITavernView;
            TavernPresenter presenter = new TavernPresenter(view, tavernRepository);
        });
    }

    /// <summary>
    /// 指定した職業に対応したオブジェクトを表示する
    /// </summary>
    /// <param name="ck"></param>
    public static void SwitchClass(CharacterClassKind ck)
    {
        // The event is raised through the lazily created instance, so calling SwitchClass can
        // first create the panel.
        if (instance.OnSwitchClass != null)
        {
            instance.OnSwitchClass(ck);
        }
    }
    
    int lastUpdateSeconds = -1;
    void LateUpdate()
    {
        // Redraws only when the remaining seconds change, so the label is rebuilt at most once per
        // distinct value.
        int time = DataStore.player.TavernUpdateSeconds;
        if (this.lastUpdateSeconds == time)
        {
            return;
        }
        this.lastUpdateSeconds = time;

        // A negative remaining time shows zeros.
        if (time < 0)
        {
            this.TimeLabel.text = string.Format(GlobalString.ResetExploreCharacter, 0, 0, 0);
            return;
        }

        long sec = time;

        // Hours, minutes and seconds; e.g. 3725 gives 1, 2 and 5.
        this.TimeLabel.text = string.Format(GlobalString.ResetExploreCharacter, sec / 3600, sec % 3600 / 60, sec % 60);
    }

}
