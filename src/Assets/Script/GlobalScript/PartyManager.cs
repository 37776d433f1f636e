/*
 * Keeps the player's current party, its legendias and a recently used history of cards and
 * legendias, and persists them in Unity PlayerPrefs as ID strings. All state lives in one shared
 * instance reached through Instance, and every public method and property is static and works on
 * that instance. Initialize restores the history by matching saved IDs against the owned cards and
 * legendias from DeckManager, then tops it up to RECENTLY_CARD_MAX. LoadParty and SaveParty move a
 * party between memory and per-slot keys. The party and history hold only IDs, which the getters
 * turn back into card data through DeckManager, and SwapPartyMember and the Setup methods also
 * push the chosen items to the end of the history, which is saved on each addition.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Sentai
{
    /// <summary>
    /// The one instance comes from Singleton&lt;PartyManager&gt;.Instance. The private constructor
    /// keeps code outside this class from calling new, and the static members read and write
    /// through Instance.
    /// </summary>
    public class PartyManager
    {
        //パーティタイプ
        public enum PartyType
        {
            /// <summary>
            /// NONE matches neither case in SaveParty or LoadParty, so saving writes nothing and
            /// loading leaves an empty party.
            /// </summary>
            NONE,           //無し
            DOJO,           //道場
            SUVIVAL         //サバイバル
        }
        //道場パーティ数
        public const int DOJO_PARTY_COUNT = 5;
        //道場パーティレジェンダイヤ数
        public const int DOJO_LEGENDIA_COUNT = 1;
        //サバイバルパーティ数
        public const int SURVIVAL_PARTY_COUNT = 8;
        //サバイバルパーティレジェンダイヤ数
        public const int SURVIVAL_LEGENDIA_COUNT = 3;
        //最大履歴登録数
        public const int RECENTLY_CARD_MAX = 100;
        //道場ようキー
        public const string DOJO_KEY = "DojoParty";
        //サバイバル用キー
        public const string SURVIVAL_KEY = "SurvivalParty";
        //レジェンダイヤキー
        public const string LEGENDIA_KEY = "Legendia";
        //編集したパーティ
        List<UserCardDto> editParty = new List<UserCardDto>();
        //編集したパーティレジェンダイヤ
        List<UserLgdDto> editPartyLgd = new List<UserLgdDto>();
        //編集したパーティ番号
        int editPartyIndex;
        //パーティタイプ
        PartyType partyType;
        //履歴のカードリスト
        List<long> recentlyCards = new List<long>();
        //履歴のレジェンダイヤリスト
        List<long> recentlyLegendias = new List<long>();
        //現在のパーティ
        List<long> party = new List<long>();
        //現在のパーティレジェンダイヤ
        List<long> partyLgd = new List<long>();
        //パーティがロードされているか
        bool isLoadParty;

        /// <summary>
        /// パーティ一時保存用
        /// </summary>
        public static List<UserCardDto> EditParty
        {
            // The list reference is stored and returned as given. Nothing else in this class reads
            // it, so it holds whatever the caller last assigned.
            set { Instance.editParty = value; }
            get { return Instance.editParty; }
        }

        /// <summary>
        /// パーティレジェンダイヤ一時保存用
        /// </summary>
        public static List<UserLgdDto> EditPartyLgd
        {
            // Same as EditParty, for the legendia list: the reference is stored as given and not
            // used elsewhere in this class.
            set { Instance.editPartyLgd = value; }
            get { return Instance.editPartyLgd; }
        }

        /// <summary>
        /// パーティがロードされているか
        /// </summary>
        public static bool IsLoadParty
        {
            // Becomes true at the end of LoadParty and false again in ClearParty; nothing else
            // here changes it.
            get { return Instance.isLoadParty; }
        }

        /// <summary>
        /// PartyManagerコンストラクタ
        /// コンストラクタの呼び出しを制御
        /// </summary>
        private PartyManager() { }

        /// <summary>
        /// インスタンス生成
        /// </summary>
        public static PartyManager Instance
        {
            get { return Singleton<PartyManager>.Instance; }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public static void Initialize()
        {
            // Only the recently used history is loaded here; the current party stays empty until
            // LoadParty or SetupPartyMember fills it.
            LoadRecently();
        }

        /// <summary>
        /// パーティータイプを取得
        /// </summary>
        /// <returns>パーティータイプ</returns>
        public static PartyType GetPartyType()
        {
            // Holds the type passed to the most recent LoadParty call; before any call it is the
            // enum default, NONE.
            return Instance.partyType;
        }
    
        /// <summary>
        /// 履歴をセーブ
        /// </summary>
        public static void SaveRecently()
        {
            //カード履歴リストの数をセーブ
            PlayerPrefs.SetInt("RecentlyCardsNum", Instance.recentlyCards.Count);

            // Each ID goes to its own key, "RecentlyCards0", "RecentlyCards1" and so on, in list
            // order. If the list shrank since the last save, the higher keys stay in PlayerPrefs,
            // but LoadRecently reads only up to the saved count, so they are ignored.
            for ( int i = 0; i < Instance.recentlyCards.Count; i++ )
            {
                PlayerPrefs.SetString("RecentlyCards" + i, Instance.recentlyCards[i].ToString() );
            }

            //レジェンダイヤ履歴リストの数をセーブ
            PlayerPrefs.SetInt("RecentlyDiasNum", Instance.recentlyLegendias.Count);

            // Legendia IDs use the same scheme under "RecentlyDias" plus the index.
            for (int i = 0; i < Instance.recentlyLegendias.Count; i++)
            {
                PlayerPrefs.SetString("RecentlyDias" + i, Instance.recentlyLegendias[i].ToString());
            }
        }

        /// <summary>
        /// 履歴をロード
        /// </summary>
        public static void LoadRecently()
        {
            //取得済みのすべてのカードを取得する
            List<UserCardDto> cards = DeckManager.GetAllUserCard();

            //現在のリストの中身を消す
            Instance.recentlyCards.Clear();
            // Both lists are rebuilt from scratch, so calling this again replaces the history in
            // memory rather than appending to it.
            Instance.recentlyLegendias.Clear();

            //履歴を最大数までロードする
            int num = PlayerPrefs.GetInt("RecentlyCardsNum");

            // A missing count key yields 0 and skips the loop. Each saved entry is parsed with
            // long.Parse, so a stored value that is not a whole number throws. A saved ID is kept
            // only when an owned card with that cid exists, so cards no longer owned drop out
            // while the rest keep their saved order.
            for (int i = 0; i < num; i++)
            {
                //ロードするカードID
                long uid = long.Parse(PlayerPrefs.GetString("RecentlyCards" + i));
                
                //cidを検索して履歴リストに登録
                for ( int j = cards.Count, k = 0; k < j; k++ )
                {
                    // Entries without user card data are skipped in this lookup; the top-up step
                    // below reads tUserCard without this check.
                    if ( cards[k].tUserCard == null )continue;

                    if ( cards[k].tUserCard.cid == uid )
                    {
                        Instance.recentlyCards.Add( cards[k].tUserCard.cid );
                        break;
                    }
                }
            }

            //履歴が上限になるまで入れる
            if (Instance.recentlyCards.Count < RECENTLY_CARD_MAX && cards.Count > Instance.recentlyCards.Count)
            {
                // Tops the history up with owned cards not yet in it, in the order DeckManager
                // returns them, until it reaches RECENTLY_CARD_MAX. Example: 30 saved IDs still
                // owned and 200 owned cards give the 30 saved IDs followed by the first 70 owned
                // cards not among them.
                for (int i = cards.Count, j = 0; j < i; j++)
                {
                    bool check = true;
                    
                    // Linear scan of the history built so far. The history holds at most 100 IDs
                    // here, so each check costs at most 100 comparisons.
                    for (int k = Instance.recentlyCards.Count, l = 0; l < k; l++)
                    {
                        //入る予定のデータが履歴に登録されたデータと一致したら履歴には追加しない
                        if (cards[j].tUserCard.cid == Instance.recentlyCards[l])
                        {
                            check = false;
                            break;
                        }
                    }

                    //履歴に登録
                    if (check)
                    {
                        Instance.recentlyCards.Add(cards[j].tUserCard.cid);

                        // The limit is checked only after an add, which stops the scan as soon as
                        // the history is full.
                        if (Instance.recentlyCards.Count >= RECENTLY_CARD_MAX)break;
                    }
                }
            }
        
            //取得済みのすべての覚醒石を取得する
            List<UserLgdDto> lgds = DeckManager.GetAllUserLegendia();

            //履歴を最大数までロードする
            num = PlayerPrefs.GetInt("RecentlyDiasNum");

            // Same restore as for cards: entries are parsed with long.Parse, and IDs whose
            // legendia is no longer owned are dropped while the saved order is kept.
            for (int i = 0; i < num; i++)
            {
                //ロードするレジェンダイヤID
                long lid = long.Parse(PlayerPrefs.GetString("RecentlyDias" + i));

                //レジェンダイヤIDを検索して履歴リストに登録
                for ( int j = lgds.Count, k = 0; k < j; k++ )
                {
                    if ( lgds[k].tUserLegendia == null )continue;

                    if ( lgds[k].tUserLegendia.id == lid )
                    {
                        Instance.recentlyLegendias.Add( lgds[k].tUserLegendia.id );
                        break;
                    }
                }
            }

            //履歴が0の場合は所持しているレジェンダイヤを登録
            if (Instance.recentlyLegendias.Count == 0)
            {
                // With no usable saved history, the first owned legendias are taken up to the cap.
                // Example: 150 owned give the first 100, and the top-up below is skipped because
                // the count is no longer under the cap; 20 owned give all 20, and the top-up is
                // skipped because none are left over.
                int count = lgds.Count > RECENTLY_CARD_MAX ? RECENTLY_CARD_MAX : lgds.Count;

                for (int i = 0; i < count; i++)
                {
                    Instance.recentlyLegendias.Add(lgds[i].tUserLegendia.id);
                }
            }

            //履歴が上限になるまで入れる
            if (Instance.recentlyLegendias.Count < RECENTLY_CARD_MAX && lgds.Count > Instance.recentlyLegendias.Count)
            {
                // Reached only when a saved history existed, is below the cap and owned legendias
                // remain; the unmatched ones are appended in DeckManager order until the cap.
                for (int i = lgds.Count, j = 0; j < i; j++)
                {
                    bool check = true;

                    for (int k = Instance.recentlyLegendias.Count, l = 0; l < k; l++)
                    {
                        //入る予定のデータが履歴に登録されたデータと一致したら履歴には追加しない
                        if (lgds[j].tUserLegendia.id == Instance.recentlyLegendias[l])
                        {
                            check = false;
                            break;
                        }
                    }

                    //履歴に登録
                    if (check)
                    {
                        Instance.recentlyLegendias.Add(lgds[j].tUserLegendia.id);

                        if (Instance.recentlyLegendias.Count >= RECENTLY_CARD_MAX) break;
                    }
                }
            }
        }
        
        /// <summary>
        /// パーティをセーブする
        /// </summary>
        /// <param name="type">セーブするパーティ情報の種類</param>
        /// <param name="partyNo">パーティ番号</param>
        public static void SaveParty(PartyType type, int partyNo)
        {
            // Each slot is stored under its own key: type key, party number, underscore, slot
            // index. Example: dojo party 2 with 3 cards writes "DojoParty2_0" to "DojoParty2_2"
            // and deletes "DojoParty2_3" and "DojoParty2_4". NONE has no case, so nothing is
            // written.
            switch (type)
            {
                //道場
                case PartyType.DOJO:
                    {
                        for (int i = 0; i < DOJO_PARTY_COUNT; i++)
                        {
                            // Slots past the party's length are deleted so a shorter party leaves
                            // no older members for LoadParty to read back. Members past
                            // DOJO_PARTY_COUNT are not saved.
                            if (i < Instance.party.Count) PlayerPrefs.SetString(DOJO_KEY + partyNo + "_" + i, Instance.party[i].ToString());
                            else PlayerPrefs.DeleteKey(DOJO_KEY + partyNo + "_" + i);
                        }

                        for (int i = 0; i < DOJO_LEGENDIA_COUNT; i++)
                        {
                            // This literal equals DOJO_KEY + LEGENDIA_KEY, the prefix LoadParty
                            // reads, so the two must stay in step.
                            if (i < Instance.partyLgd.Count) PlayerPrefs.SetString("DojoPartyLegendia" + partyNo + "_" + i, Instance.partyLgd[i].ToString());
                            else PlayerPrefs.DeleteKey("DojoPartyLegendia" + partyNo + "_" + i);
                        }
                    }
                    break;
                //サバイバル
                case PartyType.SUVIVAL:
                    {
                        // Same layout as the dojo case, with up to SURVIVAL_PARTY_COUNT card slots
                        // and SURVIVAL_LEGENDIA_COUNT legendia slots.
                        for (int i = 0; i < SURVIVAL_PARTY_COUNT; i++)
                        {
                            if (i < Instance.party.Count) PlayerPrefs.SetString(SURVIVAL_KEY + partyNo + "_" + i, Instance.party[i].ToString());
                            else PlayerPrefs.DeleteKey(SURVIVAL_KEY + partyNo + "_" + i);
                        }

                        for (int i = 0; i < SURVIVAL_LEGENDIA_COUNT; i++)
                        {
                            // Equals SURVIVAL_KEY + LEGENDIA_KEY, matching the prefix LoadParty
                            // builds.
                            if (i < Instance.partyLgd.Count) PlayerPrefs.SetString("SurvivalPartyLegendia" + partyNo + "_" + i, Instance.partyLgd[i].ToString());
                            else PlayerPrefs.DeleteKey("SurvivalPartyLegendia" + partyNo + "_" + i);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// パーティをロードする
        /// </summary>
        /// <param name="type">ロードするパーティ情報の種類</param>
        /// <param name="partyNo">パーティ番号</param>
        public static void LoadParty(PartyType type, int partyNo)
        {
            // The type is recorded before anything else, so GetPartyType reports it even when the
            // load finds nothing.
            Instance.partyType = type;

            //所持しているカードを取得
            List<UserCardDto> cards = DeckManager.GetAllUserCard();

            //所持している覚醒石を取得
            List<UserLgdDto> lgds = DeckManager.GetAllUserLegendia();

            int count = 0;
            int countLgd = 0;
            string key = string.Empty;

            // Clearing first makes the load a full replacement of the current party and its
            // legendias.
            Instance.party.Clear();
            Instance.partyLgd.Clear();

            // With NONE the counts stay 0 and the key empty, so both loops and the fallback below
            // add nothing, yet the party is still marked as loaded.
            switch (type)
            {
                //道場
                case PartyType.DOJO:
                    {
                        count = DOJO_PARTY_COUNT;
                        countLgd = DOJO_LEGENDIA_COUNT;
                        key = DOJO_KEY;
                    }
                    break;
                //サバイバル
                case PartyType.SUVIVAL:
                    {
                        count = SURVIVAL_PARTY_COUNT;
                        countLgd = SURVIVAL_LEGENDIA_COUNT;
                        key = SURVIVAL_KEY;
                    }
                    break;
            }

            //パーティ編成
            for (int i = 0; i < count; i++)
            {
                // Empty slots are skipped, and an ID whose card is no longer owned adds nothing,
                // so later members move up a position. Example: slots 0 to 4 saved with slot 2's
                // card gone give a party of 4 in the order 0, 1, 3, 4. A slot value that is not a
                // whole number makes long.Parse throw.
                if (PlayerPrefs.HasKey(key + partyNo + "_" + i))
                {
                    //ロードしたカードのID
                    long uid = long.Parse(PlayerPrefs.GetString(key + partyNo + "_" + i));
                    //cidを検索
                    for ( int j = cards.Count, k = 0; k < j; k++ )
                    {
                        if (cards[k].tUserCard.cid == uid)
                        {
                            Instance.party.Add(cards[k].tUserCard.cid);
                            break;
                        }
                    }
                }
            }

            //パーティレジェンダイヤ編成
            for (int i = 0; i < countLgd; i++)
            {
                // The key is the type key followed by LEGENDIA_KEY, for example
                // "SurvivalPartyLegendia1_0", which is what SaveParty writes.
                if (PlayerPrefs.HasKey(key + LEGENDIA_KEY + partyNo + "_" + i) )
                {
                    //ロードしたレジェンダイヤのID
                    long lid = long.Parse(PlayerPrefs.GetString(key + LEGENDIA_KEY + partyNo + "_" + i));
                    //IDを検索
                    for (int j = 0; j < lgds.Count; j++)
                    {
                        if (lgds[j].tUserLegendia.id == lid )
                        {
                            Instance.partyLgd.Add( lgds[j].tUserLegendia.id );
                            break;
                        }
                    }
                }
            }

            //プレイヤーがはじめてここのシーンに来たときは
            //持っているカードの先頭から順に道場1からセットする
            if (Instance.party.Count == 0)
            {
                // When no saved member could be restored, the first owned cards fill the party up
                // to the slot count. Example: a dojo load with 3 owned cards gives all 3, and with
                // 10 it gives the first 5. Legendias have no such fallback and can stay empty.
                for (int i = 0; i < count && i < cards.Count; i++)
                {
                    Instance.party.Add(cards[i].tUserCard.cid);
                }
            }

            // Set even when the party ended up empty, for example when no cards are owned.
            Instance.isLoadParty = true;
        }

        /// <summary>
        /// 履歴から取得
        /// </summary>
        /// <param name="num">取ってくる数</param>
        /// <returns>最近使ったカードリスト</returns>
        public static List<UserCardDto> GetRecentlyCardList(int num = RECENTLY_CARD_MAX)
        {
            List<UserCardDto> cards = new List<UserCardDto>();

            //取ってくる最大数が少なかった場合はリストの数で終わる
            int recentlyNum = Instance.recentlyCards.Count > num ? num : Instance.recentlyCards.Count;

            //先頭からnum数分だけ取ってくる
            for ( int i = 0; i < recentlyNum; i++ )
            {
                // Takes entries from index 0, the end AddRecentlyCardList trims when full, while
                // new entries go to the other end. Example: 40 entries and the default num give
                // all 40, and num 10 gives the first 10. A num of 0 or below gives an empty list.
                cards.Add( DeckManager.GetUserCardDataFromId(Instance.recentlyCards[i]) );
            }

            return cards;
        }

        /// <summary>
        /// 履歴から取得
        /// </summary>
        /// <param name="num">取ってくる数</param>
        /// <returns>最近使ったレジェンダイヤリスト</returns>
        public static List<UserLgdDto> GetRecentlyLegendiaList(int num = RECENTLY_CARD_MAX)
        {
            List<UserLgdDto> cards = new List<UserLgdDto>();

            //取ってくる最大数が少なかった場合はリストの数で終わる
            int recentlyNum = Instance.recentlyLegendias.Count > num ? num : Instance.recentlyLegendias.Count;

            //先頭からnum数分だけ取ってくる
            for (int i = 0; i < recentlyNum; i++)
            {
                // Same as the card version: up to num legendia entries from index 0, each resolved
                // through DeckManager.
                cards.Add(DeckManager.GetUserLegendiaDataFromId(Instance.recentlyLegendias[i]));
            }

            return cards;
        }

        /// <summary>
        /// リストに登録されているメンバーなら真
        /// </summary>
        /// <param name="list">リスト</param>
        /// <param name="member">調べたいメンバー</param>
        /// <returns>登録されていたら真</returns>
        public static bool IsListMember(List<UserCardDto> list, UserCardDto member)
        {
            // Matches on cid, not object identity, so a different object for the same card counts
            // as a member. Null list entries are skipped, but member itself is read without a
            // check.
            for ( int i = list.Count, j = 0; j < i; j++ )
            {
                if ( list[j] == null )continue;

                if (list[j].tUserCard.cid == member.tUserCard.cid)return true;
            }

            return false;
        }

        /// <summary>
        /// リストに登録されているメンバーなら真
        /// </summary>
        /// <param name="list">リスト</param>
        /// <param name="member">調べたいメンバー</param>
        /// <returns>登録されていたら真</returns>
        public static bool IsListMember(List<long> list, UserCardDto member)
        {
            // Compares the IDs in the list directly with the member's cid, which suits the party
            // and history lists kept here as IDs.
            for (int i = list.Count, j = 0; j < i; j++)
            {
                if (list[j] == member.tUserCard.cid) return true;
            }

            return false;
        }

        /// <summary>
        /// リストに登録されているメンバーなら真
        /// </summary>
        /// <param name="list">リスト</param>
        /// <param name="dia">調べたいメンバー</param>
        /// <returns>登録されていたら真</returns>
        public static bool IsListLegendia(List<UserLgdDto> list, UserLgdDto dia)
        {
            // Legendia version: matches on tUserLegendia.id and skips null list entries.
            for (int i = list.Count, j = 0; j < i; j++)
            {
                if ( list[j] == null )continue;

                if (list[j].tUserLegendia.id == dia.tUserLegendia.id) return true;
            }

            return false;
        }

        /// <summary>
        /// リストに登録されているメンバーなら真
        /// </summary>
        /// <param name="list">リスト</param>
        /// <param name="dia">調べたいメンバー</param>
        /// <returns>登録されていたら真</returns>
        public static bool IsListLegendia(List<long> list, UserLgdDto dia)
        {
            // Compares raw IDs with the legendia's id, for the ID lists kept here.
            for (int i = list.Count, j = 0; j < i; j++)
            {
                if (list[j] == dia.tUserLegendia.id) return true;
            }

            return false;
        }

        /// <summary>
        /// 履歴から、指定したマスクにかかっている以外を取得
        /// </summary>
        /// <param name="mask">マスクで取得しない対象</param>
        /// <param name="num">取ってくる数</param>
        /// <returns>最近使ったカードリスト</returns>
        public static List<UserCardDto> GetRecentlyCardList(List<UserCardDto> mask, int num = RECENTLY_CARD_MAX)
        {
            List<UserCardDto> cards = new List<UserCardDto>();

            //先頭からnum数分だけ取ってくる
            for (int i = Instance.recentlyCards.Count, j = 0; j < i; j++)
            {
                // Walks the whole history from index 0, resolving each ID, and leaves out any card
                // the mask contains by cid.
                UserCardDto card = DeckManager.GetUserCardDataFromId(Instance.recentlyCards[j]);

                // The limit is checked only when an unmasked card is found, so the result holds at
                // most num cards. Example: num 2 with the first history card masked gives the
                // second and third cards, and the scan stops at the next unmasked one. A num of 0
                // or below gives an empty list.
                if (!IsListMember(mask, card))
                {
                    //一定の個数を取ってきたら終了
                    if ( cards.Count >= num ) break;

                    cards.Add(card);
                }
            }

            return cards;
        }

        /// <summary>
        /// 履歴から、指定したマスクにかかっている以外を取得
        /// </summary>
        /// <param name="mask">マスクで取得しない対象</param>
        /// <param name="num">取ってくる数</param>
        /// <returns>最近使ったカードリスト</returns>
        public static List<UserLgdDto> GetRecentlyLegendiaList(List<UserLgdDto> mask, int num = RECENTLY_CARD_MAX)
        {
            List<UserLgdDto> cards = new List<UserLgdDto>();

            //先頭からnum数分だけ取ってくる
            for (int i = Instance.recentlyLegendias.Count, j = 0; j < i; j++)
            {
                // Same as the card version, masking legendias by id.
                UserLgdDto card = DeckManager.GetUserLegendiaDataFromId(Instance.recentlyLegendias[j]);

                if (!IsListLegendia(mask, card))
                {
                    //一定の個数を取ってきたら終了
                    if ( cards.Count >= num ) break;

                    cards.Add(card);
                }
            }

            return cards;
        }


        /// <summary>
        /// リストにカードを追加
        /// </summary>
        /// <param name="dto">追加するカードデータ</param>
        public static void AddRecentlyCardList(UserCardDto dto)
        {
            if ( dto == null )return;

            // Removing an existing entry before appending moves it to the end, so each ID appears
            // at most once. Example: [A, B, C] plus B gives [A, C, B].
            if ( Instance.recentlyCards.Contains( dto.tUserCard.cid ) )
            {
                Instance.recentlyCards.Remove( dto.tUserCard.cid );
            }
            Instance.recentlyCards.Add(dto.tUserCard.cid);

            // A single append can exceed the cap by only one, so one RemoveAt(0) drops the front
            // entry and brings the count back to RECENTLY_CARD_MAX.
            if ( Instance.recentlyCards.Count > RECENTLY_CARD_MAX )
            {
                Instance.recentlyCards.RemoveAt( 0 );
            }

            // Every addition writes the whole history to PlayerPrefs at once.
            SaveRecently();
        }

        /// <summary>
        /// リストにレジェンダイヤを追加
        /// </summary>
        /// <param name="lgd">追加するレジェンダイヤデータ</param>
        public static void AddRecentlyDiaList(UserLgdDto lgd)
        {
            if (lgd == null) return;

            // Same move-to-end, cap and save steps as AddRecentlyCardList, applied to the legendia
            // history with the same RECENTLY_CARD_MAX cap.
            if ( Instance.recentlyLegendias.Contains(lgd.tUserLegendia.id) )
            {
                Instance.recentlyLegendias.Remove(lgd.tUserLegendia.id);
            }
            Instance.recentlyLegendias.Add(lgd.tUserLegendia.id);

            if ( Instance.recentlyLegendias.Count > RECENTLY_CARD_MAX )
            {
                Instance.recentlyLegendias.RemoveAt( 0 );
            }

            SaveRecently();
        }

        /// <summary>
        /// LocalDataを削除
        /// </summary>
        public static void DeleteAll()
        {
            // PlayerPrefs.DeleteAll removes every key the app stored, not only the ones this class
            // writes. In memory only the card history and the party are cleared; the legendia
            // history, the party legendias and the loaded flag keep their values.
            PlayerPrefs.DeleteAll();
            Instance.recentlyCards.Clear();
            Instance.party.Clear();
        }

        /// <summary>
        /// パーティ取得
        /// </summary>
        /// <returns>パーティ</returns>
        public static List<UserCardDto> GetParty()
        {
            List<UserCardDto> list = new List<UserCardDto>();

            for (int i = 0; i < Instance.party.Count; i++)
            {
                // Each party ID is resolved through DeckManager, in party order, one entry per ID.
                list.Add(DeckManager.GetUserCardDataFromId(Instance.party[i]));
            }

            return list;
        }

        /// <summary>
        /// パーティレジェンダイヤ取得
        /// </summary>
        /// <returns>パーティレジェンダイヤ</returns>
        public static List<UserLgdDto> GetPartyLegendia()
        {
            List<UserLgdDto> list = new List<UserLgdDto>();

            for (int i = 0; i < Instance.partyLgd.Count; i++)
            {
                // Same for legendias: one entry per stored ID, in order.
                list.Add(DeckManager.GetUserLegendiaDataFromId(Instance.partyLgd[i]));
            }

            return list;
        }

        /// <summary>
        /// カードがパーティ加入しているか
        /// </summary>
        /// <returns>したらtrue</returns>
        public static bool IsPartyMember()
        {
            // True when the party holds any card at all; no particular card is checked.
            return Instance.party.Count > 0;
        }

        /// <summary>
        /// パーティクリア
        /// </summary>
        public static void ClearParty()
        {
            // Only the card list is cleared; the party legendias remain until the next LoadParty
            // or SetupPartyLegendia.
            Instance.party.Clear();
            Instance.isLoadParty = false;
        }

        /// <summary>
        /// パーティに加入しているかチェック
        /// </summary>
        public static bool CheckPartyMember(UserCardDto card)
        {
            // A null card is reported as not in the party rather than read.
            if (card == null)
            {
                return false;
            }

            for (int i = 0; i < Instance.party.Count; i++)
            {
                if (Instance.party[i] == card.tUserCard.cid)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 指定したパーティメンバーと交換
        /// </summary>
        public static void SwapPartyMember(int index, UserCardDto card)
        {
            // A card already in the party is refused with an error log, so the same cid cannot
            // fill two slots. The index must lie inside the current party, or the list indexer
            // throws.
            if (CheckPartyMember(card))
            {
                Debug.LogError("既にメンバーに加入しています：" + card.mCard.name);
                return;
            }

            // Replaces the slot in place, so the party's length and other slots do not change.
            // Nothing reaches the party keys until SaveParty is called.
            Instance.party[index] = card.tUserCard.cid;

            //入れ替えを行ったので履歴に追加
            AddRecentlyCardList(card);
        }

        /// <summary>
        /// 選択したメンバーと交換
        /// </summary>
        public static void SwapPartyMember(UserCardDto card)
        {
            // Uses the index last given to SetEditIndex, 0 if none was set, so SetEditIndex is
            // called first.
            SwapPartyMember(Instance.editPartyIndex, card);
        }

        /// <summary>
        /// 編集するパーティインデックスを指定
        /// </summary>
        /// <param name="index">交換インデックス</param>
        public static void SetEditIndex(int index)
        {
            // Only stored here; the one-argument SwapPartyMember reads it.
            Instance.editPartyIndex = index;
        }

        /// <summary>
        /// パーティセットアップ
        /// </summary>
        /// <param name="newParty">新しいパーティ</param>
        public static void SetupPartyMember(List<UserCardDto> newParty)
        {
            // Null entries are skipped, so the party is compacted. Example: [A, null, C] gives a
            // party of A and C.
            Instance.party.Clear();
            for ( int i = 0; i < newParty.Count; i++ )
            {
                if ( newParty[ i ] == null )continue;

                // Each member is also moved to the end of the history, and each such call saves
                // the history, so a five-card setup saves it five times and leaves the last member
                // newest.
                Instance.party.Add( newParty[ i ].tUserCard.cid );
                //編集したので履歴に反映
                AddRecentlyCardList( newParty[ i ] );
            }
        }

        /// <summary>
        /// パーティレジェンダイヤセットアップ
        /// </summary>
        /// <param name="newLgd">新しいパーティレジェンダイヤ</param>
        public static void SetupPartyLegendia(List<UserLgdDto> newLgd)
        {
            // Same as SetupPartyMember for legendias: nulls are skipped, and each one is pushed to
            // the end of the legendia history and saved.
            Instance.partyLgd.Clear();
            for (int i = 0; i < newLgd.Count; i++)
            {
                if (newLgd[i] == null) continue;

                Instance.partyLgd.Add(newLgd[i].tUserLegendia.id);
                //編集したので履歴に反映
                AddRecentlyDiaList(newLgd[i]);
            }
        }

        /// <summary>
        /// 道場編成画面でスキルを設定するキャラ
        /// </summary>
        /// <returns>ソートしたカードリスト</returns>
        public static List<UserCardDto> GetRegistCardList( )
        {
            var list = DeckManager.GetAllUserCard( );
            // Returns every owned card, reordered by DeckManager.GetSortList with the KAKUSEI sort
            // type; the list is not filtered.
            return DeckManager.GetSortList( list , DeckCardList.CardSortTypeNo.KAKUSEI );
        }
    }
}
