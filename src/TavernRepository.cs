/*
 * Loads the tavern's explorable characters per class from the server and caches them, and serves
 * money, NPC lines and reset-item counts to callers. The constructor requests the tavern list, and
 * UpdateCharacter parses the reply into characterDict and the next refresh time before running the
 * supplied callback. A purchase marks the cached entry as recruited and raises OnBuySuccess. Item,
 * coin and time resets reload the list through the same parse path and raise OnResetCharacter.
 */
#define ENABLE_LOG //無効にしたい場合はコメントアウトしてください。

using System;
using System.Collections.Generic;
using UnityEngine;

public class TavernRepository : ITavernRepository
{
    private Dictionary<int, Dictionary<CharacterClassKind, List<ExploreCharacterType>>> exploreCharTab = new Dictionary<int, Dictionary<CharacterClassKind, List<ExploreCharacterType>>>();
    private Dictionary<CharacterClassKind, List<ExploreCharacterType>> characterDict = new Dictionary<CharacterClassKind, List<ExploreCharacterType>>();

    /// <summary>
    /// 購入成功時に発行する。(UseCase)
    /// </summary>
    public event Action OnBuySuccess;

    /// <summary>
    /// キャラクターが色々変わった時発行する。(UseCase)
    /// </summary>
    public event Action OnResetCharacter;

    /// <summary>
    /// TavernRepositoryのコンストラクタ
    /// 探索キャラテーブル、NPCのメッセージテーブルをロードをする。
    /// </summary>
    public TavernRepository(Action callback)
    {
        this.LoadNpcMsg();
        // The callback runs only after a successful server reply that contains a Tavern section;
        // on failure it is never called.
        this.LoadExploreCharacter(callback);
    }

    private void LoadExploreCharacter(Action callback)
    {
        ServerProxy.tavern((Result result, object data) =>
        {
            if (result == Result.SUCCESS)
            {
                this.UpdateCharacter(data, callback);
            }
        });
    }

    private void LoadNpcMsg()
    {

    }

    private void UpdateCharacter(object data, Action callback)
    {
        var body = data as Dictionary<string, object>;

        object tavernObj;
        // Without a Tavern key nothing is updated and the callback is skipped.
        if (body.TryGetValue("Tavern", out tavernObj))
        {
            body = tavernObj as Dictionary<string, object>;
            object mercenaryObj = null;
            if (body.TryGetValue("Mercenary", out mercenaryObj))
            {
                var mercenaryList = mercenaryObj as List<object>;
                // Cleared first so Dictionary.Add does not throw on keys left from the previous
                // load. Each list's position becomes its class kind, e.g. the third list is stored
                // under (CharacterClassKind)2.
                this.characterDict.Clear();
                for (int i = 0; i < mercenaryList.Count; i++)
                {
                    var characters = Util.toObjectArray<List<ExploreCharacterType>>(mercenaryList[i] as List<object>);
                    this.characterDict.Add((CharacterClassKind)i, characters);
                }
            }

            object startTimeObj = null;
            body.TryGetValue("StartTime", out startTimeObj);

            // Convert.ToUInt32 turns a missing (null) StartTime into 0. Example: StartTime 1000
            // with TavernUpdateSeconds 3600 stores 4600.
            DataStore.player.tavernUpdateTime = Convert.ToUInt32(startTimeObj) + DataStore.serverConfig.TavernUpdateSeconds;

            if (callback != null)
            {
                callback();
            }
        }
    }

    /// <summary>
    /// 現在の所持金を取得する。(UseCase)。
    /// </summary>
    /// <param name="currency">通貨価格</param>
    /// <returns>通貨、硬貨</returns>
    public int GetMoney(CurrencyKind currency)
    {
        // Coin counts are cast to Int32; an unlisted currency yields 0.
        switch (currency)
        {
            case CurrencyKind.Game:
                return (Int32)DataStore.player.GameCoin;
            case CurrencyKind.Pirate:
                return (Int32)DataStore.player.PirateCoin;
            case CurrencyKind.Store:
                return (Int32)DataStore.player.StoreCoin;
            default:
                return 0;
        }
    }

    /// <summary>
    /// 錬金術師の台詞リストIDを取得する。(UseCase)
    /// </summary>
    /// <returns>錬金術師の台詞</returns>
    public List<int> GetNpcMessageIDs(CharacterClassKind kind)
    {
        return DataStore.getNpcMessage(kind);
    }

    /// <summary>
    /// 台詞ID、職業によってテンプレート台詞を取得する。(UseCase)
    /// </summary>
    /// <param name="kind">職業</param>
    /// <param name="npcTalkID">台詞ID</param>
    /// <returns>台詞文字列</returns>
    public string GetNpcMessage(CharacterClassKind kind, int npcTalkID)
    {
        NpcTalkData talkData = null;
        // The lookup is by talk ID alone; an unknown ID gives String.Empty.
        if (DataStore.npcTalkDatas.TryGetValue(npcTalkID, out talkData))
        {
            return talkData.TalkData;
        }

        return String.Empty;
    }

    /// <summary>
    /// 傭兵購入をリポジトリから呼び出す。(UseCase)
    /// </summary>
    /// <param name="characterClassKind">キャラのスキル属性</param>
    /// <param name="index">キャラの配列インデックス</param>
    /// <param name="characterID">キャラID</param>
    public void BuyCharacter(CharacterClassKind characterClassKind, int index, int characterID)
    {
        // index is the position within the class list, as stored in PriceComponent.Index by
        // TavernView.SetCharacters. On success only the cached entry is flagged Recruited, with no
        // reload. A failure changes nothing and raises no event.
        ServerProxy.recruit(characterClassKind, index, (Result result, object data) =>
        {
            if (result == Result.SUCCESS)
            {
                List<ExploreCharacterType> characters = this.GetCharacters(characterClassKind);
                characters[index].Recruited = true;

                if (this.OnBuySuccess != null)
                {
                    this.OnBuySuccess();
                }
            }
        });

    }

    /// <summary>
    /// 探索キャラをリセットするためのアイテム持っている数を返す(UseCase)
    /// </summary>
    public int GetResetItemCount()
    {
        return DataStore.player.GetItemNum(10503001);
    }

    /// <summary>
    /// アイテムを使用して、探索キャラをリセットする(UseCase)
    /// </summary>
    public void UseItemResetCharacters()
    {
        // The true flag is what separates this request from UseCoinResetCharacters. On success the
        // reply is parsed like the initial load and OnResetCharacter is raised.
        ServerProxy.tavernResetItem(true, (Result result, object data) =>
        {
            if (result == Result.SUCCESS)
            {
                this.UpdateCharacter(data, this.OnResetCharacter);
            }
        });
    }

    /// <summary>
    /// ストアコインを使用して、探索キャラをリセットする
    /// </summary>
    public void UseCoinResetCharacters()
    {
        ServerProxy.tavernResetItem(false, (Result result, object data) =>
        {
            if (result == Result.SUCCESS)
            {
                this.UpdateCharacter(data, this.OnResetCharacter);
                return;
            }
        });
    }

    /// <summary>
    /// 時間によって、探索キャラをリセットする
    /// </summary>
    public void TimeResetCharacters()
    {
        // Re-requests the full tavern list, and OnResetCharacter fires once the reply is parsed
        // successfully.
        this.LoadExploreCharacter(this.OnResetCharacter);
    }

    /// <summary>
    /// 探索キャラを取得する
    /// </summary>
    public List<ExploreCharacterType> GetCharacters(CharacterClassKind characterClassKind)
    {
        List<ExploreCharacterType> result;
        // Returns null for a class with no loaded list, so callers that index the result need that
        // class to be present.
        if (this.characterDict.TryGetValue(characterClassKind, out result))
        {
            return result;
        }
        return null;
    }
}
