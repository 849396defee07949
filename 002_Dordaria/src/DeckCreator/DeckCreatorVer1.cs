/*
 * Runs a deck editor: LoadDeckCreator asks the database for the player's cards, ReceiveAllCard
 * builds one pool entry per hand or secret card id and one hero entry per loadable hero, and then
 * ReceiveAllDeck loads the chosen deck or opens the class picker. The pool list (deckrootsNotSel,
 * drawn from allCard) and the deck list (deckrootsSel) share card ids. A pool entry's Quantity
 * counts copies still free to add, while a deck entry's Quantity counts copies already in the
 * deck. AddToDeck and RemoveFromDeck move one copy at a time and keep Currentnb as the
 * rarity-weighted total, capped at 30. Crafting, disenchanting and uploading go through database
 * coroutines whose callbacks change the same entries, and every change ends in a relayout of both
 * strips.
 */
using Dordaria.Core;
using CustomPrint;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System;
using System.Diagnostics;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Dordaria.DeckCreator
{
    public class DeckCreatorVer1 : MonoBehaviour
    {
        #region 变量
        #region 相关参数
        /// <summary>
        /// Horizontal step between card slots; the hero strip uses multiples of it (6 per slot for
        /// placement, 12 per index for scrolling).
        /// </summary>
        [Header("参数")]
        public float xdelta;
        /// <summary>
        /// Vertical offset of the two pool rows: even pool indices sit at +ydelta, odd ones at
        /// -ydelta.
        /// </summary>
        public float ydelta;
        /// <summary>
        /// Must be one of the three keys handled in Create_Comparison, or ApplySort throws.
        /// </summary>
        string sortBy = "编号";
        /// <summary>
        /// While true, the next RePosAllDeckRoot runs CheckInvalide, which clears it again.
        /// </summary>
        bool needCheck = true;
        /// <summary>
        /// Server key of the deck being edited, or -1 for a new deck; it is sent as-is by Comfirm.
        /// </summary>
        int pk_deck=-1;
        #endregion

        #region 引用
        [Header("引用")]
        public Scenemanager sm;
        [SerializeField]
        Camera cam;
        [SerializeField]
        DeckRootFilter filter;
        [SerializeField]
        RectTransform ContentSel;
        [SerializeField]
        RectTransform ContentNotSel;
        [SerializeField]
        List<DeckCardRoot> deckrootsSel = new List<DeckCardRoot>();
        [SerializeField]
        List<DeckCardRoot> deckrootsNotSel = new List<DeckCardRoot>();
        [SerializeField]
        List<DeckCardRoot> allCard = new List<DeckCardRoot>();//所有卡片
        //英雄部分
        [SerializeField]
        RectTransform HeroSel;//英雄父节点
        [SerializeField]
        RectTransform selectedhero;//被选中的英雄

        #endregion

        #region UI
        // Feedback部分
        [Header("UI")]
        public GameObject feedbackmenu;
        public PopWindows pop_windows;
        public TextMeshProUGUI feedbacktext;
        // 卡片信息部分
        public TextMeshProUGUI Tcurrentnb;
        public TMP_InputField decknameinput;
        [SerializeField]
        RectTransform infoContent;
        public GameObject cardInfoMenu;
        public Text cardInfoText;
        public Button createbutton;
        public Button destroybutton;
        #endregion

        #region Prefab
        // Prefab
        [SerializeField]
        DeckCardRoot deckrootprefab;
        [SerializeField]
        DeckHeroRoot herorootprefab;
        #endregion

        #region 标志
        //标志位
        bool setting = false;
        /// <summary>
        /// Chooses whether the info panel shows the card's story (true) or its description (false).
        /// </summary>
        bool showStroy = false;
        /// <summary>
        /// Set when a craft or disenchant request is sent and cleared in its callback, so only one
        /// such request is in flight.
        /// </summary>
        bool waitingCallback = false;
        public bool Setting
        {
            get
            {
                return setting;
            }
            set
            {
                setting = value;
            }
        }
        public bool NeedCheck
        {
            get
            {
                return needCheck;
            }
            set
            {
                needCheck = value;
            }
        }
        bool WaitingCallback
        {
            get
            {
                return waitingCallback;
            }
            set
            {
                waitingCallback = value;
            }
        }
        #endregion
        #region 卡片相关
        /// <summary>
        /// Entry whose info panel is open; crafting and disenchanting act on its card id. It is
        /// null when nothing is selected, and the info and craft methods then have nothing to read.
        /// </summary>
        DeckCardRoot selected = null;
        PieceTag Selected_Tag;
        [SerializeField]
        GameObject select_Tag_Menu;
        #endregion
        #region 英雄相关
        /// <summary>
        /// Index into AvailableHero of the hero shown in the cage and sent on upload.
        /// </summary>
        int currenthero = 0;
        [SerializeField]
        List<DeckHeroRoot> AvailableHero = new List<DeckHeroRoot>();//可用的全部英雄
        [SerializeField]
        List<DeckHeroRoot> AllHero = new List<DeckHeroRoot>();//所有英雄
        /// <summary>
        /// Copy of AvailableHero taken at the end of ReceiveAllCard; RePosHero uses it as the set
        /// of owned heroes.
        /// </summary>
        List<DeckHeroRoot> OwnedHero = new List<DeckHeroRoot>();
        #endregion
        #endregion
        #region 属性&Get&Set
        int currentnb = 0;
        /// <summary>
        /// Deck total where each copy counts its card's rarity, not 1. The setter also refreshes
        /// the "n / 30" label.
        /// </summary>
        public int Currentnb
        {
            get
            {
                return currentnb;
            }
            set
            {
                Tcurrentnb.text = value + " / 30";
                currentnb = value;
            }
        }

        public string SortBy
        {
            get
            {
                return sortBy;
            }

            set
            {
                sortBy = value;
            }
        }
        #endregion
        #region asyn
        /// <summary>
        /// Starts the load chain: all-card fetch, then ReceiveAllCard, then the deck fetch, then
        /// ReceiveAllDeck.
        /// </summary>
        public void LoadDeckCreator()
        {
            StartCoroutine(GlobalConstants.DataBase.StartGetAllCard(ReceiveAllCard));
        }
        #endregion
        #region Callback
        /// <summary>
        /// Builds every card and hero entry, then marks what the player owns from the server list
        /// before requesting the decks.
        /// </summary>
        public void ReceiveAllCard(List<Dordaria.NetCommunication.Database.OneCard> s)
        {
            Dordaria.Other.LoadingManager.Loading("加载卡片信息");
            #region 加载卡牌本身
            foreach (string card_pk in GlobalConstants.CardIdToCardName.Keys)
            {
                //只创建手牌以及奥秘
                if (card_pk[0] == 'p' || card_pk[0] == 's')
                {
                    DeckCardRoot dr = Instantiate(deckrootprefab);
                    dr.Cam = cam;
                    dr.self.SetParent(ContentNotSel);
                    dr.Dc = this;
                    dr.IsInDeck = false;
                    dr.self.localScale = Vector3.one;
                    dr.PkCard = card_pk;
                    dr.Quantity = 0;
                    // Parked far off-screen until the first relayout gives it a slot.
                    dr.transform.localPosition = new Vector3(0, 10000, 0);
                    dr.Own = 0;
                    allCard.Add(dr);
                }
            }
            Q.print("卡片数量" + allCard.Count);
            #endregion
            #region 加载所有英雄
            // Heroes whose root asset is missing from the bundle are skipped, so AllHero may hold
            // fewer heroes than the id table.
            foreach (string hero_pk in GlobalConstants.HeroNameToHeroId.Keys)
            {
                DeckHeroRoot obj = AssetBundleLoader.Current.LoadAsset<DeckHeroRoot>("deckcreator/heroroot" + Card.ImageVersion, hero_pk, true);
                if (obj != null)
                {
                    DeckHeroRoot Dhr = Instantiate(obj, HeroSel);
                    Dhr.Cam = cam;
                    Dhr.Dc = this;
                    Dhr.self.localScale = Vector3.one;
                    Dhr.pk_hero = hero_pk;
                    AllHero.Add(Dhr);
                }
            }
            Q.print("英雄数量" + AllHero.Count);
            #endregion
            #region 更新拥有卡片
            // Each server record gives an owned count; owned cards start fully free (Quantity
            // equals Own) because nothing is in the deck yet.
            foreach (Dordaria.NetCommunication.Database.OneCard olc in s)
            {
                if (olc.pk_card[0] == 'p' || olc.pk_card[0] == 's')
                {
                    if (olc.quantity > 0)
                    {
                        DeckCardRoot dr = allCard.Find(delegate (DeckCardRoot x)
                          {
                              return x.PkCard == olc.pk_card;
                          });
                        dr.Quantity = olc.quantity;
                        dr.Own = olc.quantity;
                        deckrootsNotSel.Add(dr);
                    }
                }
                if (olc.pk_card[0] == 'h')
                {
                    // Adds null when the owned hero has no prefab loaded into AllHero. RePosHero
                    // later rebuilds the list from the owned heroes in AllHero.
                    AvailableHero.Add(AllHero.Find(delegate (DeckHeroRoot x)
                    {
                        return x.pk_hero == olc.pk_card;
                    }));
                }
            }
            #endregion
            #region 添加普通卡
            // Rarity-1 cards count as three owned copies whatever the server reported.
            foreach (DeckCardRoot x in allCard.FindAll(delegate (DeckCardRoot x)
            {
                return x.Card.Rarity == 1;
            }))
            {
                x.Quantity = 3;
                x.Own = 3;
                deckrootsNotSel.Add(x);
            }
            // Rarity-1 heroes whose hero asset loads are available to everyone; the inner Find
            // returns hr itself.
            foreach (DeckHeroRoot hr in AllHero.FindAll(delegate (DeckHeroRoot x)
            {
                var h = AssetBundleLoader.Current.LoadAsset<Hero>("hero_prefab", x.pk_hero, true);
                return h != null && h.Rarity == 1;
            }))
            {
                AvailableHero.Add(AllHero.Find(delegate (DeckHeroRoot x)
                    {
                        return x == hr;
                    }));
            }
            #endregion
            #region 打印
            Q.print("拥有卡牌数量" + deckrootsNotSel.Count);
            Q.print("拥有英雄数量" + AvailableHero.Count);
            OwnedHero.AddRange(AvailableHero);
            #endregion
            #region 开始获取卡组
            // These labels stay open until ReceiveAllDeck finishes them.
            Dordaria.Other.LoadingManager.Loading("加载英雄信息");
            Dordaria.Other.LoadingManager.Loading("加载卡组信息");
            StartCoroutine(GlobalConstants.DataBase.StartGetAllDeck(ReceiveAllDeck));
            #endregion
        }
        /// <summary>
        /// Loads the deck at GlobalConstants.current_selected_deck_num into the editor, or starts a
        /// new deck when that slot is past the end of the list.
        /// </summary>
        public void ReceiveAllDeck(List<Struct.GameDeckInfo> s, string error)
        {
            #region 是否有错误
            if (error != null)
            {
                sm.UnknownError(error);
                return;
            }
            #endregion
            #region 选中的卡组大于总卡组
            // With no saved deck at this slot, the player must pick a class through Select_Tag
            // before building.
            if (GlobalConstants.current_selected_deck_num >= s.Count)
            {
                pk_deck = -1;
                select_Tag_Menu.SetActive(true);
            }
            #endregion
            #region 选中卡组小于总卡组
            else
            {
                Struct.GameDeckInfo gd = s[GlobalConstants.current_selected_deck_num];
                decknameinput.text = gd.deck_name;
                pk_deck = gd.pk_deck;
                // The class filter is set before the cards are added, because AddToDeck rejects
                // cards that fail the filter.
                filter.selected = gd.tag;
                // The null check is needed because AvailableHero can contain null for owned heroes
                // that have no prefab.
                currenthero = AvailableHero.FindIndex(delegate (DeckHeroRoot x)
                     {
                         return x != null && x.pk_hero == gd.pk_hero;
                     });
                if (currenthero == -1)
                {
                    currenthero = 0;
                }
                #region 卡组内容排序
                // CardKey repeats an id once per copy, so each pass adds a single copy. Lookup
                // uses owned pool entries only, so unowned ids are logged and skipped.
                foreach (string pkcard in gd.CardKey)
                {
                    DeckCardRoot dr = deckrootsNotSel.Find(delegate (DeckCardRoot x)
                       {
                           return x.PkCard == pkcard;
                       });
                    if (dr != null)
                    {
                        AddToDeck(dr);
                    }
                    else
                    {
                        Q.print("卡组内存在未拥有或者不存在的卡牌 ID:" + pkcard, Q.PrintType.Warn);
                    }
                }
                #endregion
            }
            #endregion
            #region 加载卡片 加载完毕前不允许操作
            // Reads the Card of the first two pool entries; the pool needs at least two entries
            // here, or the indexer throws.
            Card _ = deckrootsNotSel[0].Card;
            _ = deckrootsNotSel[1].Card;
            #endregion
            #region 全部加载完毕  开始排序
            // RePosHero indexes AvailableHero[currenthero] before filtering, so at least one
            // available hero is needed.
            RePosHero();
            ApplySort();
            #endregion
            #region 销毁loading
            foreach (GameObject g in GameObject.FindGameObjectsWithTag("loading"))
            {
                Destroy(g);
            }
            Dordaria.Other.LoadingManager.Loadfinish("加载卡片信息");
            Dordaria.Other.LoadingManager.Loadfinish("加载卡组信息");
            Dordaria.Other.LoadingManager.Loadfinish("加载英雄信息");
            Dordaria.Other.LoadingManager.Loadfinish("初始化组卡器");
            #endregion
        }
        #endregion

        #region  按键效果
        #region 选择卡牌种类
        /// <summary>
        /// Switches the deck's class. The string must be a PieceTag name, or Enum.Parse throws.
        /// Every copy of a deck card that is neither of the new class nor Neutral is removed.
        /// </summary>
        public void Select_Tag(string tag)
        {
            filter.selected = (PieceTag)Enum.Parse(typeof(PieceTag), tag);
            List<DeckCardRoot> below = deckrootsSel.FindAll(delegate (DeckCardRoot x)
             {
                 return !x.Card.Tags.Contains(filter.selected) && !x.Card.Tags.Contains(PieceTag.Neutral);
             });
            foreach (DeckCardRoot r in below)
            {
                // The count is read once into i because each RemoveFromDeck lowers r.Quantity and
                // destroys r on the last copy. For example, r.Quantity 2 gives two calls, and the
                // second one destroys r.
                for (int i = r.Quantity, j = 0; j < i; j++)
                {
                    RemoveFromDeck(r);
                }
            }
            RePosHero();
            ApplySort();
        }
        #endregion

        #region 放入卡组
        /// <summary>
        /// 将一张卡放入卡组
        /// </summary>
        /// <param name="drr"></param>
        public void AddToDeck(DeckCardRoot drr)
        {
            // Checks run in order: editing lock, class filter, free copies, deck total, and then
            // the three-copy limit. Only a fully successful add reaches the Quantity decrement at
            // the end.
            if (setting)
            {
                return;
            }
            if (!filter.ValideByFilter(drr))
            {
                return;
            }
            if (drr.Quantity <= 0)
            {
                Q.print("拥有的卡牌数量不足" + drr.PkCard, Q.PrintType.Warn);
                drr.Card.Animator.Error_Animation.Play(drr.Card);
                return;
            }
            // Rarity is the cost. For example, with Currentnb 28 a rarity-2 card fits exactly
            // (30), but a rarity-3 card is refused as a full deck.
            if (Currentnb + drr.Card.Rarity <= 30)
            {
                int index = deckrootsSel.FindIndex(delegate (DeckCardRoot x)
                {
                    return x.PkCard == drr.PkCard;
                });
                //卡组内已有此卡牌
                if (index != -1)
                {
                    //如果数量已到达3
                    var _ = deckrootsSel[index];
                    // A deck entry's Quantity counts copies in the deck, so three identical copies
                    // is the limit whatever the card costs.
                    if (_.Quantity >= 3)
                    {
                        //错误
                        Q.print("同名卡不能超过三张", Q.PrintType.Warn);
                        _.Card.Animator.Error_Animation.Play(_.Card);
                        return;
                    }
                    _.Quantity += 1;
                    Currentnb += drr.Card.Rarity;
                    _.Card.Animator.BeAddedInDeck_Animation.Play(_.Card);
                    drr.Card.Animator.BeAddedInDeck_Animation.Play(drr.Card);
                }
                else
                {
                    // The deck entry copies Own from the pool entry so that the info panel shows
                    // the owned count for either entry.
                    DeckCardRoot DR = Instantiate(deckrootprefab);
                    DR.Cam = cam;
                    DR.self.SetParent(ContentSel);
                    DR.Dc = this;
                    DR.IsInDeck = true;
                    DR.self.localScale = Vector3.one;
                    DR.PkCard = drr.PkCard;
                    DR.Quantity = 1;
                    DR.Own = drr.Own;
                    deckrootsSel.Add(DR);
                    //动画效果
                    DR.Card.Animator.BeAddedInDeck_Animation.Play(DR.Card);
                    drr.Card.Animator.BeAddedInDeck_Animation.Play(drr.Card);
                    //动画结束
                    Currentnb += drr.Card.Rarity;
                }
                //loating footer 视角调整
                float nowposfotter = ContentSel.anchoredPosition.x;
                index = (index != -1) ? index : deckrootsSel.Count - 1;
                if (nowposfotter < index * -xdelta)
                {
                    ContentSel.DOAnchorPosX(index * -xdelta, 1f);
                }
                if (nowposfotter > index * -xdelta + 185f)
                {
                    ContentSel.DOAnchorPosX(index * -xdelta + 185f, 1f);
                }
            }
            else
            {
                Q.print("Deck Full");
                drr.Card.Animator.Error_Animation.Play(drr.Card);
                return;
            }
            // The pool entry gives up one free copy only when the add succeeded; every failure
            // path returned above.
            drr.Quantity -= 1;
            RePosAllDeckRoot();
        }
        #endregion

        #region DeckRoot交互
        /// <summary>
        /// 将卡牌移出卡组
        /// </summary>
        /// <param name="dr"></param>
        public void RemoveFromDeck(DeckCardRoot dr)
        {
            if (setting)
            {
                return;
            }
            //恢复页面的卡牌数量
            DeckCardRoot dr1 = allCard.Find(delegate (DeckCardRoot x)
            {
                return x.PkCard == dr.PkCard;
            });
            dr.Card.Animator.BeAddedInDeck_Animation.Play(dr.Card);
            dr1.Card.Animator.BeAddedInDeck_Animation.Play(dr1.Card);
            dr1.Quantity += 1;
            //减少卡组的卡牌数量
            dr1 = deckrootsSel.Find(delegate (DeckCardRoot x)
            {
                return x.PkCard == dr.PkCard;
            });
            // On the last copy the deck entry is dropped and destroyed, and the info panel is
            // closed because it may belong to that entry.
            if ((--dr1.Quantity) <= 0)
            {
                deckrootsSel.Remove(dr1);
                HideNaiveInfo();
                Destroy(dr1.gameObject);
            }
            Currentnb -= dr.Card.Rarity;
            RePosAllDeckRoot();
        }
        #endregion

        #region 选择卡牌
        /// <summary>
        /// 选中卡组的一张卡片
        /// </summary>
        /// <param name="dr"></param>
        public void SelectCard(DeckCardRoot dr)
        {
            if (dr == selected)
            {
                dr.BeUnSelected();
                selected = null;
                HideNaiveInfo();
                Q.print("取消选择 " + dr.PkCard, Q.PrintType.Debug);
            }
            else
            {
                if (selected != null)
                {
                    selected.BeUnSelected();
                }
                selected = dr;
                selected.BeSelected();
                ShowNaiveInfo();
                Q.print("选中卡片" + dr.PkCard, Q.PrintType.Debug);
            }
        }

        #endregion

        #region 显示卡片信息
        /// <summary>
        /// 简易的卡片信息框 展示在左下
        /// </summary>
        public void ShowNaiveInfo()
        {
            createbutton.interactable = true;
            destroybutton.interactable = true;
            if (selected.Own >= 3)
            {
                createbutton.interactable = false;
            }
            if (selected.Own <= 0)
            {
                destroybutton.interactable = false;
            }
            if (showStroy)
            {
                cardInfoText.text = selected.Card.GetStory;
            }
            else
            {
                cardInfoText.text = selected.Card.Description;
            }
            // The content height is set to half the text's preferred height.
            infoContent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, cardInfoText.preferredHeight / 2f);
            cardInfoText.rectTransform.anchoredPosition = new Vector2(5f, -5f);
            cardInfoMenu.SetActive(true);
        }
        public void HideNaiveInfo()
        {
            cardInfoMenu.SetActive(false);
        }
        /// <summary>
        /// 切换 卡牌介绍 卡牌描述
        /// </summary>
        public void SwitchDescriptionMode()
        {
            showStroy = !showStroy;
            if (showStroy)
            {
                cardInfoText.text = selected.Card.GetStory;
            }
            else
            {
                cardInfoText.text = selected.Card.Description;
            }
            infoContent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, cardInfoText.preferredHeight / 2f);
            cardInfoText.rectTransform.anchoredPosition = new Vector2(5f, -0f);
        }

        public void ShowInfo()
        {
            StartCoroutine(Other.Infoboard.Show(selected.Card));
        }
        #endregion

        #region 生成&分解
        /// <summary>
        /// Sends a craft request for the selected card id unless one is pending; the result arrives
        /// in CreateCardCallback.
        /// </summary>
        public void CreateCard()
        {
            if (WaitingCallback)
            {
                return;
            }
            Dordaria.Other.LoadingManager.Loading("合成卡片");
            Q.print("生成" + selected.PkCard);
            WaitingCallback = true;
            StartCoroutine(GlobalConstants.DataBase.StartCreateCard(selected.PkCard, CreateCardCallback));
        }
        /// <summary>
        /// Parses the JSON reply into success, dust and error. The finally block clears
        /// WaitingCallback even if parsing throws, so later requests are not blocked.
        /// </summary>
        public void CreateCardCallback(string s)
        {
            Dordaria.Other.LoadingManager.Loadfinish("合成卡片");
            try
            {
                Q.print(s, Q.PrintType.Info);
                CreateCardCallbackMessage ccm = JsonMapper.ToObject<CreateCardCallbackMessage>(s);
                if (ccm.success)
                {
                    // If copies were already owned, the pool entry for the id gains an owned and a
                    // free copy and the deck entry's owned count follows. Otherwise the selected
                    // entry becomes owned for the first time and joins the pool list.
                    if (selected.Own > 0)
                    {
                        DeckCardRoot dr = allCard.Find(delegate (DeckCardRoot x)
                        {
                            return x.PkCard == selected.PkCard;
                        });
                        dr.Own += 1;
                        dr.Quantity += 1;
                        dr = deckrootsSel.Find(delegate (DeckCardRoot x)
                        {
                            return x.PkCard == selected.PkCard;
                        });
                        if (dr != null)
                        {
                            dr.Own += 1;
                        }
                    }
                    else
                    {
                        selected.Own = 1;
                        selected.Quantity = 1;
                        if (!deckrootsNotSel.Contains(selected))
                        {
                            deckrootsNotSel.Add(selected);
                        }
                    }
                    ShowNaiveInfo();
                }
                else
                {
                    pop_windows.PopMsg(ccm.error);
                }
                Q.print("当前粉尘" + ccm.dust, Q.PrintType.Warn);
            }
            finally
            {
                WaitingCallback = false;
            }
        }
        //当前卡为0 不会执行 分解
        public void DestroyCard()
        {
            if (WaitingCallback)
            {
                return;
            }
            Dordaria.Other.LoadingManager.Loading("分解卡片");
            Q.print("分解" + selected.PkCard);
            WaitingCallback = true;
            StartCoroutine(GlobalConstants.DataBase.StartDestroyCard(selected.PkCard, DestroyCardCallback));
        }
        /// <summary>
        /// On success, one owned copy of the selected id is removed, taken from the free pool
        /// copies first and from the deck only when none are free.
        /// </summary>
        public void DestroyCardCallback(string s)
        {
            Dordaria.Other.LoadingManager.Loadfinish("分解卡片");
            try
            {
                Q.print(s, Q.PrintType.Info);
                CreateCardCallbackMessage ccm = JsonMapper.ToObject<CreateCardCallbackMessage>(s);
                if (ccm.success)
                {
                    DeckCardRoot dr = allCard.Find(delegate (DeckCardRoot x)
                    {
                        return x.PkCard == selected.PkCard;
                    });
                    dr.Own -= 1;
                    DeckCardRoot dr0 = deckrootsSel.Find(delegate (DeckCardRoot x)
                    {
                        return x.PkCard == selected.PkCard;
                    });
                    if (dr0 != null)
                    {
                        dr0.Own -= 1;
                    }
                    // When the pool has no free copy, the copy must come out of the deck.
                    // RemoveFromDeck returns it to the pool (+1) and the following line takes it
                    // away (-1). For example, owning 2 with both in the deck leaves 1 in the deck,
                    // 0 free and 1 owned.
                    if (dr.Quantity > 0)
                    {
                        dr.Quantity -= 1;
                    }
                    else
                    {
                        RemoveFromDeck(dr0);
                        dr.Quantity -= 1;
                    }
                    RePosAllDeckRoot();
                    ShowNaiveInfo();
                }
                else
                {
                    pop_windows.PopMsg(ccm.error);
                }
                Q.print("当前粉尘" + ccm.dust);
            }
            finally
            {
                WaitingCallback = false;
            }
        }
        #endregion

        #region 英雄选择
        /// <summary>
        /// Rebuilds AvailableHero as the owned heroes whose tags match the class filter or Neutral,
        /// and keeps the previously shown hero when it still qualifies, otherwise index 0.
        /// </summary>
        public void RePosHero()
        {
            Q.print("筛选英雄当前" + currenthero + " 总计" + AvailableHero.Count);

            DeckHeroRoot current = AvailableHero[currenthero];
            List<DeckHeroRoot> dhrl = new List<DeckHeroRoot>();
            foreach (DeckHeroRoot x in AllHero)
            {
                Hero hero = AssetBundleLoader.Current.LoadAsset<Hero>("hero_prefab", x.pk_hero, true);
                // Heroes that don't match the class are parked far off-screen instead of being
                // deactivated. AvailableHero is replaced with the matching set from AllHero, which
                // keeps the ownership filtering done at load.
                if (!OwnedHero.Contains(x) || (!hero.Tags.Contains(filter.selected) && !hero.Tags.Contains(PieceTag.Neutral)))
                {
                    x.transform.position = new Vector3(0, 20000, 0);
                    continue;
                }
                else
                {
                    dhrl.Add(x);
                }
            }
            AvailableHero = dhrl;
            currenthero = AvailableHero.FindIndex(delegate (DeckHeroRoot x)
                 {
                     return x == current;
                 });
            if (currenthero == -1)
            {
                currenthero = 0;
            }
            // Each hero slot is 6 × xdelta wide; for example, 4 heroes with xdelta 100 give a
            // 2400-wide strip with slots at 0, 600, 1200 and 1800.
            HeroSel.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, AvailableHero.Count * 6 * xdelta);
            for (int i = 0; i < AvailableHero.Count; i++)
            {
                AvailableHero[i].self.anchoredPosition = new Vector2(xdelta * 6 * i, 0);
            }
            RePosHeroCage();
        }
        /// <summary>
        /// Steps back one hero, wrapping from the first to the last; for example, with 3 heroes,
        /// index 0 goes to 2.
        /// </summary>
        public void LastHero()
        {
            currenthero -= 1;
            if (currenthero < 0)
            {
                currenthero = AvailableHero.Count - 1;
            }
            RePosHeroCage();
        }
        /// <summary>
        /// Steps forward one hero, wrapping from the last to the first; for example, with 3 heroes,
        /// index 2 goes to 0.
        /// </summary>
        public void NextHero()
        {
            currenthero += 1;
            if (currenthero > AvailableHero.Count - 1)
            {
                currenthero = 0;
            }
            RePosHeroCage();
        }
        /// <summary>
        /// Scrolls the hero strip by -currenthero × 12 × xdelta and replaces the cage contents with
        /// the zoom asset of the current hero, if the bundle has one.
        /// </summary>
        private void RePosHeroCage()
        {
            HeroSel.anchoredPosition = new Vector2(-currenthero * xdelta * 12, 0);
            foreach (Transform t in selectedhero)
            {
                Destroy(t.gameObject);
            }
            GameObject obj = AssetBundleLoader.Current.LoadAsset<GameObject>("deckcreator/eyezoom" + Card.ImageVersion, AvailableHero[currenthero].pk_hero, false);
            if (obj != null)
            {
                obj = Instantiate(obj, selectedhero);
            }
        }
        public void ShowHeroInfo()
        {

        }
        private IEnumerator RePosHeroAnim()
        {
            yield return null;
        }
        #endregion


        #endregion

        #region 功能性函数
        /// <summary>
        /// 检查是否有不合法的DR 有则移除掉
        /// </summary>
        public void CheckInvalide()
        {
            if (!needCheck)
            {
                return;
            }
            List<List<DeckCardRoot>> checkList = new List<List<DeckCardRoot>>() {deckrootsNotSel,allCard,deckrootsSel };
            foreach (List<DeckCardRoot> dcrl in checkList)
            {
                foreach (DeckCardRoot o in dcrl.FindAll(delegate (DeckCardRoot x)
                {
                    return x.PkCard == "n";
                }))
                {
                    dcrl.Remove(o);
                    Destroy(o.gameObject);
                }
            }
            needCheck = false;

        }
        /// <summary>
        /// Calls ChargeCard on every entry of the three lists; ApplySort runs it before filtering
        /// and sorting.
        /// </summary>
        public void ForceChargeCard()
        {
            Q.print("强制加载所有卡片", Q.PrintType.Debug);
            Stopwatch sw = new Stopwatch();
            sw.Start();
            List<List<DeckCardRoot>> checkList = new List<List<DeckCardRoot>>() { deckrootsNotSel, allCard, deckrootsSel };
            foreach (List<DeckCardRoot> dcrl in checkList)
            {
                foreach (DeckCardRoot card in dcrl)
                {
                    card.ChargeCard();
                }
            }
            sw.Stop();
            Q.print("强制加载所有卡片完毕  耗时:" + sw.ElapsedTicks + "ticks", Q.PrintType.Debug);

        }
        /// <summary>
        /// 将卡牌放在正确位置
        /// </summary>
        public void RePosAllDeckRoot(Action sort = null)
        {
            CheckInvalide();
            if (sort != null)
            {
                sort();
            }
            Q.print("开始对卡牌位置进行整理");
            Stopwatch sw = new Stopwatch();
            sw.Start();
            ReposDeckRootNotSel();
            ReposDeckRootSel();
            if (needCheck)
            {
                RePosAllDeckRoot();
            }
            sw.Stop();
            Q.print("整理完毕 耗时" + sw.ElapsedTicks + "ticks", Q.PrintType.Debug);

        }
        #region 重新摆放
        private void ReposDeckRootNotSel()
        {
            // Width is (count / 2 + 1) × xdelta with integer division; for example, 5 entries give
            // 3 columns. Index i goes to column i / 2, so indices 0 and 1 share column 0, at
            // +ydelta and -ydelta.
            ContentNotSel.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (deckrootsNotSel.Count / 2 + 1) * xdelta);
            for (int i = 0; i < deckrootsNotSel.Count; i++)
            {
                int k = -1;
                if (i % 2 == 0)
                {
                    k = 1;
                }
                deckrootsNotSel[i].self.anchoredPosition = new Vector3(xdelta * (i / 2), ydelta * k);
            }
        }
        private void ReposDeckRootSel()
        {
            // The deck is a single row, one xdelta per distinct card.
            ContentSel.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, deckrootsSel.Count * xdelta);
            for (int i = 0; i < deckrootsSel.Count; i++)
            {
                deckrootsSel[i].self.anchoredPosition = new Vector3(xdelta * i, 0, 0);
            }
        }
        #endregion
        /// <summary>
        /// 将卡牌数据库按特征排序
        /// 首先对卡池排序 然后对卡组排序
        /// </summary>
        public void ApplySort()
        {
            ForceChargeCard();
            RePosAllDeckRoot(delegate
            {
                Q.print("进行筛选");
                Stopwatch sw = new Stopwatch();
                sw.Start();
                deckrootsNotSel.Clear();
                foreach (DeckCardRoot dr in allCard)
                {
                    //筛选相关 不符合要求直接丢弃
                    bool isValide = filter.ValideByFilter(dr);
                    if (isValide)
                    {
                        deckrootsNotSel.Add(dr);
                    }
                    else
                    {
                        dr.transform.position = new Vector3(0, 20000, 0);
                    }
                }
                sw.Stop();
                Q.print("筛选完毕   数量:  符合条件:" + deckrootsNotSel.Count + "/" + allCard.Count + "  耗时" + sw.ElapsedTicks + "ticks");
                Q.print("进行排序  根据:" + this.SortBy);
                sw = new Stopwatch();
                sw.Start();
                Comparison<DeckCardRoot> comparison = Create_Comparison();
                deckrootsNotSel.Sort(comparison);
                deckrootsSel.Sort(comparison);
                sw.Stop();
                Q.print("排序完毕   数量:  卡组内:" + deckrootsSel.Count + " 卡池内:" + deckrootsNotSel.Count + "  耗时" + sw.ElapsedTicks + "ticks");

            });
        }

        /// <summary>
        /// 生成比较方法
        /// </summary>
        /// <returns></returns>
        System.Comparison<DeckCardRoot> Create_Comparison()
        {
            switch (sortBy)
            {
                case "编号":
                    return delegate (DeckCardRoot d1, DeckCardRoot d2)
                    {
                        // Under "编号", ids beginning with '_' sort after all others; the rest use
                        // string.Compare on the whole id.
                        if (d1.PkCard[0] == '_' && d2.PkCard[0] != '_')
                        {
                            return 1;
                        }
                        if (d1.PkCard[0] != '_' && d2.PkCard[0] == '_')
                        {
                            return -1;
                        }
                        return string.Compare(d1.PkCard, d2.PkCard);
                    };
                case "稀有度":
                    return delegate (DeckCardRoot d1, DeckCardRoot d2)
                    {
                        if (d1.Card.Rarity > d2.Card.Rarity)
                        {
                            return 1;
                        }
                        if (d1.Card.Rarity < d2.Card.Rarity)
                        {
                            return -1;
                        }
                        return 0;
                    };
                case "拥有张数":
                    return delegate (DeckCardRoot d1, DeckCardRoot d2)
                    {
                        if (d1.Own > d2.Own)
                        {
                            return 1;
                        }
                        if (d1.Own < d2.Own)
                        {
                            return -1;
                        }
                        return 0;
                    };
            }
            // Reached for any sortBy value other than the three keys above.
            throw new Exception("排序方式错误");
        }
        #endregion
        /// <summary>
        /// Reply shape for both craft and disenchant; LitJson fills the fields by name.
        /// </summary>
        private struct CreateCardCallbackMessage
        {
            public bool success;
            public int dust;
            public string error;
        }
        /// <summary>
        /// Uploads only when the rarity total is exactly 30. Each id is repeated once per copy and
        /// followed by a space; for example, two copies of "a" and one of "b" give "a a b ". An
        /// empty name is replaced before sending.
        /// </summary>
        public void Comfirm()
        {
            if (Currentnb != 30)
            {
                pop_windows.PopMsg(new Other.Multiple_Language_Support.Multiple_Language_String("卡组数量不正确").Value);
                return;
            }
            string pkcards = "";
            foreach (DeckCardRoot r in deckrootsSel)
            {
                for (int i = 0; i < r.Quantity; i++)
                {
                    pkcards += r.PkCard + " ";
                }
            }
            string deckname = decknameinput.text;
            if (deckname.Length == 0)
            {
                deckname = "未命名";
            }
            Dordaria.Other.LoadingManager.Loading("上传卡组中");
            // The hero sent is AvailableHero[currenthero] after the last class filtering; the
            // class goes as the PieceTag name.
            StartCoroutine(GlobalConstants.DataBase.StartEditOneDeck(pk_deck, AvailableHero[currenthero].pk_hero, deckname, pkcards, filter.selected.ToString(), UploadCallback));
        }
        /// <summary>
        /// Parses the upload reply, closes its loading label, then shows the success panel or pops
        /// the server's error text.
        /// </summary>
        public void UploadCallback(string s)
        {
            UploadAnser ua = JsonMapper.ToObject<UploadAnser>(s);
            Dordaria.Other.LoadingManager.Loadfinish("上传卡组中");
            if (ua.success)
            {
                feedbacktext.text = "上传卡组成功";
                feedbackmenu.SetActive(true);
            }
            else
            {
                pop_windows.PopMsg(ua.error);
            }
        }
        /// <summary>
        /// Upload reply shape; LitJson fills error and success by name.
        /// </summary>
        private struct UploadAnser
        {
            public string error;
            public bool success;
        }
    }
}
