/*
 * Runs the team menu, a slide-in list of buttons that each lead to another screen, with badge
 * objects marking sections that need attention. OnShow refreshes the badges and slides the items
 * in. Each guarded Do method ignores clicks until the slide finishes, then slides the items out,
 * hides the menu and opens its target screen. The static instance is set by Create and OnEnable
 * and cleared in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class TeamMenu : MonoBehaviour
{
    public UIButton TeamObj;

    public UIButton PartnerObj;

    public UIButton BoatObj;

    public UIButton BagObj;

    public UIButton EquipmentObj;

    public UIButton SkillObj;

    public UIButton IllustrationsObj;

    public UIButton MercenaryFriendObj;

    //補佐官の保護だけ見たい紅白表示のオブジェクト
    public GameObject RemindPartnerObj;

    //船の紅白表示のオブジェクト
    public GameObject RemindBoatObj;

    //アイテムの素材の紅白表示のオブジェクト
    public GameObject RemindBagObj;

    //装備の紅白表示のオブジェクト
    public GameObject RemindEquipmentObj;

    //図鑑の紅白表示のオブジェクト
    public GameObject RemindIllustrationsObj;

    //傭兵申請の紅白表示のオブジェクト
    public GameObject RemindMercenaryFriendObj;

    public List<GameObject> MenuItems;

    private IView view;

    /// <summary>
    /// Set false whenever a slide starts, and true only when the last item's tween completes. The
    /// guarded Do methods ignore clicks while it is false.
    /// </summary>
    private bool isMovingFinish = false;

    /* Singleton */
    public static TeamMenu instance;

    /// <summary>
    /// Passed to NewbieView.RunAndCheckNewbie once the slide-in completes.
    /// </summary>
    private NewbieObject _newbieObject;

    private void Awake()
    {
        this.SkillObj.isEnabled = false;
        view = new View(this.gameObject, GlobalString.Button_Group, this.OnShow);
        view.OnShow += this.OnShow;

        _newbieObject = this.gameObject.GetComponent<NewbieObject>();
    }

    /// <summary>
    /// 紅白表示のチェックを行う
    /// </summary>
    private void CheckRemind()
    {
        //補佐官の保護だけ見たい
        NGUITools.SetActive(RemindPartnerObj, false);
        // Each badge is hidden first and shown again only if its check passes, so a stale badge
        // clears on every show.
        if (RemindManager.instance.CheckAllPartnerRefineRemind(true) || RemindManager.instance.CheckAllPartnerMaterialRemind())
        {
            NGUITools.SetActive(RemindPartnerObj, true);
        }

        //船
        NGUITools.SetActive(RemindBoatObj, false);
        if (RemindManager.instance.CheckAllBoatCanBuyRemind())
        {
            NGUITools.SetActive(RemindBoatObj, true);
        }

        //アイテムの素材
        NGUITools.SetActive(RemindBagObj, false);
        if (RemindManager.instance.CheckAllPropsMaterialRemind())
        {
            NGUITools.SetActive(RemindBagObj, true);
        }

        //装備
        NGUITools.SetActive(RemindEquipmentObj, false);
        if (RemindManager.instance.CheckAllEquipmentRefineRemind() || RemindManager.instance.CheckAllEquipmentMaterialRemind())
        {
            NGUITools.SetActive(RemindEquipmentObj, true);
        }

        //図鑑完成度
        NGUITools.SetActive(RemindIllustrationsObj, false);
        if (RemindManager.instance.CheckIllustrationsRemind())
        {
            NGUITools.SetActive(RemindIllustrationsObj, true);
        }

        //傭兵申請
        NGUITools.SetActive(RemindMercenaryFriendObj, false);
        // This badge depends on pending entries in the player's BeInvitedList rather than on
        // RemindManager.
        if (DataStore.player.BeInvitedList.Count > 0)
        {
            NGUITools.SetActive(RemindMercenaryFriendObj, true);
        }
    }

    private void OnShow()
    {
        this.gameObject.SetActive(true);
        CheckRemind();

        // The newbie check runs only after the slide-in has finished.
        ShowMenuItem(true, ()=>
        {
            NewbieView.RunAndCheckNewbie(
                NewbieUIKind.TeamMenuUI,
                this._newbieObject,
                false,
                false);
        });
    }

    private void ShowMenuItem(bool b, System.Action callback=null)
    {
        float toX = 0;
        this.isMovingFinish = false;
        // Showing activates the menu and places every item at x 1280 before tweening it to x -7.
        // Hiding hides the back title and tweens the items from wherever they are back to x 1280.
        if (b)
        {
            toX = -7f;
            this.SetUIActive(b);
            for(int i = 0; i < this.MenuItems.Count; i++)
            {
                GameObject moveButton= this.MenuItems[i];
                if (moveButton != null)
                {
                    moveButton.transform.localPosition = new Vector3(1280, moveButton.transform.localPosition.y, moveButton.transform.localPosition.z);
                }
            }
        }
        else
        {
            this.view.HideBackTitle(null);
            toX = 1280;
        }
        float delay = 0;
        for (int i = 0; i < this.MenuItems.Count; i++)
        {
            GameObject moveButton = this.MenuItems[i];
            // delay += 0.05f staggers the items: the first starts after 0.05 s, the second after
            // 0.10 s, and so on, each moving for 0.3 s.
            var tweenParms = new TweenParms().Delay(delay += 0.05f).Ease(EaseType.Linear).
                Prop("localPosition", new Vector3(toX, moveButton.transform.localPosition.y, moveButton.transform.localPosition.z));
            // Only the last item's tween completes the slide, so with an empty MenuItems list
            // isMovingFinish stays false and the callback never runs.
            if (i + 1 == this.MenuItems.Count)
            {
                tweenParms.OnComplete(()=>
                {
                    this.isMovingFinish = true;
                    if (callback != null)
                    {
                        callback();
                    }
                });
            }
            HOTween.To(moveButton.transform, 0.3f,tweenParms);
        }
    }

    private void OnDestroy()
    {
        // Clears the static reference so it does not point at a destroyed menu.
        instance = null;
    }

    public static GameObject Create()
    {
        //Load prefab
        GameObject uiRootObj = GameObject.Find("UI Root");
        if(uiRootObj == null)
        {
            Util.LogError("UI Root not found.");
            return null;
        }
        GameObject prefab = Resources.Load("UI/Equip/TeamMenu") as GameObject;
        if(prefab == null)
        {
            Util.LogError("could not load TeamMenu prefab");
            return null;
        }
        GameObject instance = NGUITools.AddChild(uiRootObj, prefab);
        if(instance == null)
        {
            Util.LogError("could not instantiate TeamMenu view");
            return null;
        }
        // Sets the static reference right away; OnEnable also sets it whenever the menu is
        // reactivated.
        TeamMenu.instance = instance.GetComponent<TeamMenu>();

        return TeamMenu.instance.gameObject;
    }

    private void OnEnable()
    {
        instance = this;
    }

    /// <summary>
    /// 表示を作成する
    /// メニュー一覧なのでデータは不要
    /// </summary>
    public void SetUIActive(bool isShow)
    {
        // Toggles the whole menu object; ShowMenuItem calls it with true before sliding the items
        // in.
        this.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// 民のー一覧に移動
    /// </summary>
    public void DoTeam() 
    {
        if(!this.isMovingFinish)
        {
            return;
        }
        App.playSound(AudioBox.instance.Btn01Sound);
        // The next screen is created only after the slide-out, and the menu is deactivated first.
        ShowMenuItem(false, ()=>
        {
            SetUIActive(false);
            CardDetail.Create();
        });
    }

    /// <summary>
    /// 補佐官一覧に移動
    /// </summary>
    public void DoPartner() 
    {
        if(!this.isMovingFinish)
        {
            return;
        }
        DoAutoPartner();
    }

    /// <summary>
    /// Has no isMovingFinish check, so callers can open the partner bag even while a slide is
    /// running.
    /// </summary>
    public void DoAutoPartner()
    {
        App.playSound(AudioBox.instance.Btn01Sound);
        ShowMenuItem(false, ()=>
        {
            SetUIActive(false);
            BagCommonView.CreateCardBagView();
        });
    }

    /// <summary>
    /// 船一覧に移動
    /// </summary>
    public void DoBoat() 
    {
        if(!this.isMovingFinish)
        {
            return;
        }
        // The sound plays before the unlock check, so a refused click still plays it.
        App.playSound(AudioBox.instance.Btn01Sound);

        // 海賊船システム解放になってなければ、進めない。
        PlayerInfo player = DataStore.player;
        // Allowed when the last cleared index is above 1001, or is 1001 with a count of 5 or more.
        // For example, 1001 with a count of 4 shows the locked message and the menu stays.
        if (player.LastClearTagIdx > 1001 || (player.LastClearTagIdx == 1001 && player.LastClearTagNum >= 5))
        {
            ShowMenuItem(false, ()=>
            {
                SetUIActive(false);
                ShipUI.CreateShowData(false);
            });
        }
        else
        {
            CentralMsg.ShowMsg(GlobalString.Msg_OpenShipSystem);
            return;
        }
    }

    /// <summary>
    /// 持ち物一覧に移動
    /// </summary>
    public void DoBag() 
    {
        if(!this.isMovingFinish)
        {
            return;
        }
        DoAutoBag();
    }

    /// <summary>
    /// Like DoAutoPartner, this skips the slide guard.
    /// </summary>
    public void DoAutoBag()
    {
        App.playSound(AudioBox.instance.Btn01Sound);
        ShowMenuItem(false, ()=>
        {
            SetUIActive(false);
            BagCommonView.CreatePropsBagView();
        });
    }
    /// <summary>
    /// 装備一覧に移動
    /// </summary>
    public void DoEquipment() 
    {
        if(!this.isMovingFinish)
        {
            return;
        }
        App.playSound(AudioBox.instance.Btn01Sound);
        ShowMenuItem(false, ()=>
        {
            SetUIActive(false);
            BagCommonView.CreateEquipmentBagView();
        });
    }

    /// <summary>
    /// スキル一覧に移動
    /// </summary>
    public void DoSkill() 
    {
    }

    /// <summary>
    /// 図鑑一覧に移動
    /// </summary>
    public void DoIllustrations() 
    {
        if(!this.isMovingFinish)
        {
            return;
        }
        App.playSound(AudioBox.instance.Btn01Sound);
        ShowMenuItem(false, ()=>
        {
            SetUIActive(false);
            IllustrationsView.CreateIllustrationView();
        });
    }

    /// <summary>
    /// 傭兵申請一覧に移動
    /// </summary>
    public void DoMercenaryFriend() 
    {
        if(!this.isMovingFinish)
        {
            return;
        }
        App.playSound(AudioBox.instance.Btn01Sound);
        ShowMenuItem(false, ()=>
        {
            SetUIActive(false);
            FriendPage.CreateShowData();
        });
    }
}
