/*
 * Runs one battle on the client. InitGrid and the SetMyDeck/SetMyEnemy coroutines build the UI,
 * map, heroes and decks, and Startgame then queues the opening draws, opens turn 0 and plays the
 * entry animation. Local actions and turn changes do not change the board directly: they enqueue
 * grid events on GridEventManager.instance and queue animations through Performance. The Ask*
 * methods only send requests through Gridnetwork. Shared state centres on `side`, this client's
 * side: every *_By_Side lookup maps a value equal to it onto the own hero, hand, deck and
 * graveyard fields and any other value onto the enemy ones. all_piece holds the board's pieces in
 * action order, numbered by RedistributOrdre.
 */
using Dordaria.Animation;
using Dordaria.Animation.HeroAnimation;
using Dordaria.Animation.UIAnimation;
using Dordaria.Audio;
using Dordaria.BetaOnly;
using Dordaria.Core;
using Dordaria.Core._Ability;
using Dordaria.Core._Skill;
using Dordaria.Core._Spell;
using Dordaria.Core._Tile;
using Dordaria._GridEvent;
using Dordaria._Selector;
using Dordaria.NetCommunication;
using Dordaria.Other;
using Dordaria.Other.Multiple_Language_Support;
using Dordaria.Struct;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using TMPro;
using UnityEngine;

namespace Dordaria.Core
{
    /// <summary>
    /// Unity adds a Gridnetwork to this GameObject if one is missing, but the network field is
    /// filled by serialization or the Gn setter, not looked up here.
    /// </summary>
    [RequireComponent(typeof(Gridnetwork))]
    public class Grid : MonoBehaviour
    {
        #region variable
        #region countdown
        /// <summary>
        /// 此回合的超时计数
        /// </summary>
        public static int cpt;
        /// <summary>
        /// 存储当前的对战实例
        /// </summary>
        static Grid current;
        /// <summary>
        /// Static access used by Compare_Action_Ordre and Grid_Judgement.Match; the scene is
        /// searched with FindObjectOfType on first use, and again whenever the cached Grid has been
        /// destroyed, because Unity objects compare equal to null after destruction.
        /// </summary>
        public static Grid Current
        {
            get
            {
                if (current == null)
                {
                    // Returns null when no Grid exists in the scene, so static callers then fail
                    // on the next member access.
                    current = FindObjectOfType<Grid>();
                }
                return current;
            }
        }
        #endregion
        /// <summary>
        /// 我方英雄
        /// </summary>
        Hero hero;
        /// <summary>
        /// 敌方英雄
        /// </summary>
        Hero ehero;
        /// <summary>
        /// 我方牌库
        /// </summary>
        [SerializeField]
        Deck deck;
        /// <summary>
        /// 敌方牌库
        /// </summary>
        [SerializeField]
        Deck edeck;
        /// <summary>
        /// 我方手牌
        /// </summary>
        [SerializeField]
        Hand hand;
        /// <summary>
        /// 敌方手牌
        /// </summary>
        [SerializeField]
        Hand ehand;
        /// <summary>
        /// 我方墓地
        /// </summary>
        [SerializeField]
        Graveyard grave;
        /// <summary>
        /// 敌方墓地
        /// </summary>
        [SerializeField]
        Graveyard egrave;
        /// <summary>
        /// 记录我方变量以区分进攻方向
        /// </summary>
        int side;
        /// <summary>
        /// 记录当前进行回合的阵营
        /// </summary>
        int current_acting_side;
        /// <summary>
        /// 用户记录当前的回合数
        /// </summary>
        int nbturn;
        /// <summary>
        /// A reference to the settings object handed to Startgame; StartTurn writes back into its
        /// Cristal_Current_Generation fields, so per-turn crystal growth accumulates inside this
        /// object.
        /// </summary>
        Game_Setting game_setting;
        /// <summary>
        /// Set only by StartFungus and StopFungus; in this class only Counter reads it, pausing the
        /// turn countdown while it is true.
        /// </summary>
        bool fungusing;
        /// <summary>
        /// 通信组件
        /// </summary>
        [SerializeField]
        Gridnetwork network;
        /// <summary>
        /// 实例允许播放动画的条件
        /// </summary>
        [SerializeField]
        Performance perfo;
        /// <summary>
        /// UI
        /// </summary>
        [SerializeField]
        PlayerUIElementManager ui;
        /// <summary>
        /// 战斗背景音乐
        /// </summary>
        Custom_AudioSource bgm;
        /// <summary>
        /// 战场地图
        /// </summary>
        TileMap tile_map;
        /// <summary>
        /// 所有的随从，根据动作顺位排序
        /// </summary>
        List<Piece> all_piece = new List<Piece>();
        /// <summary>
        /// 记录下一个回合的英雄
        /// </summary>
        int nextturn = 1;
        /// <summary>
        /// 指定是否在教程中
        /// </summary>
        bool tutotialing = true;
        /// <summary>
        /// 倒计时是否开启
        /// </summary>
        bool counterOn;
        /// <summary>
        /// 当前可操作的目标
        /// </summary>
        public List<ISelectableGridObject> showing_available = new List<ISelectableGridObject>();
        /// <summary>
        /// 当前所选择的攻击目标
        /// </summary>
        public List<ISelectableGridObject> showing_attack = new List<ISelectableGridObject>();
        #endregion

        /// <summary>
        /// Coroutine wrapper: it finishes only when network.Askdeck finishes, using the deck number
        /// held in GlobalConstants at the moment it starts.
        /// </summary>
        public IEnumerator StartAskDeck()
        {
            yield return StartCoroutine(network.Askdeck(GlobalConstants.current_selected_deck_num));
        }



        #region Grid init

        /// <summary>
        /// Instantiates the battle UI prefab under this Grid, applies its settings, waits for the
        /// end of the frame and then asks the network for the map. tile_map is set only when
        /// network.AskMap invokes LoadMap, and every tile lookup (Tilelist, GetTile, the indexers)
        /// needs that to have happened.
        /// </summary>
        public IEnumerator InitGrid()
        {
            CustomPrint.Q.print("初始化棋盘", CustomPrint.Q.PrintType.load);
            ui = Instantiate(AssetBundleLoader.Current.LoadAsset<PlayerUIElementManager>("ui/battle/5", "UIelement", true), transform);
            #region instanse图标
            ui.transform.localPosition = Vector3.zero;
            // The UI's Front and Back containers are moved onto this Grid's UIFront and UIBack
            // children so they are layered separately from the prefab root; if a child is not
            // found, Find returns null and SetParent(null) moves the container to the scene root.
            ui.Front.transform.SetParent(transform.Find("UIFront"));
            ui.Back.transform.SetParent(transform.Find("UIBack"));
            ui.transform.localPosition = Vector3.zero;
            #endregion
            #region 应用设置
            // Init runs after reparenting, so it sees the containers in their final place in the
            // hierarchy.
            ui.Init();
            #endregion
            yield return new WaitForEndOfFrame();
            #region 地图初始化
            // LoadMap is passed as the callback; it receives the map string that
            // TileMap.LoadTileMap parses.
            network.AskMap(LoadMap);
            #endregion
            yield return null;
        }

        private void LoadMap(string s)
        {
            CustomPrint.Q.print("初始化地图", CustomPrint.Q.PrintType.load);
            // The map is created under this transform first and then moved under the "tiles"
            // child.
            tile_map = TileMap.LoadTileMap(s, transform);
            tile_map.transform.SetParent(transform.Find("tiles"));
        }
        #endregion

        /// <summary>
        /// 进入游戏时的播放开场动画
        /// </summary>
        /// <returns></returns>
        public IEnumerator EntreAnimation()
        {
            // The loading screen stays for two seconds before it is marked finished and every
            // object tagged "loading" is destroyed.
            yield return new WaitForSeconds(2f);
            CustomPrint.Q.print("开始播放开场动画", CustomPrint.Q.PrintType.load);
            LoadingManager.Loadfinish("进入对战");
            foreach (GameObject item in GameObject.FindGameObjectsWithTag("loading"))
            {
                Destroy(item);
            }
            // 开始播放背景音乐
            if (Bgm != null)
            {
                // Background music loops only if Bgm was assigned; with no Bgm the animation
                // continues silently.
                Bgm.Loop = true;
                Bgm.Play();
            }
            #region 玩家头像出现
            // The mana bar starts in blue and is switched to red when this client is side 1, so
            // the colour follows which side the local player holds.
            ui.manabar.Switchturn(SideColor.blue);
            #region 更换出现更改颜色
            if (side == 1)
            {
                ui.manabar.Switchturn(SideColor.red);
            }
            #endregion
            #endregion
            #region 英雄贴图和UI出现
            hero.GetComponent<General_GameStart_Animation>().Play();
            // The enemy hero uses the same start animation, called with the true flag.
            ehero.GetComponent<General_GameStart_Animation>().Play(true);
            #endregion
            #region 角色出场
            // The screen is darkened to 0.3 for one second while the start animation plays, then
            // lit again, and the code waits 4.5 more seconds before gameplay animations begin.
            Darkenscreen.Instance.Darken(0.3f);
            ui.startanim.Play();
            yield return new WaitForSeconds(1);
            Darkenscreen.Instance.Lighted();
            yield return new WaitForSeconds(4.5f);
            #endregion
            #region 开始每回合的动画执行

            // Starts the Performance loop that plays queued animations, and holds the tutorial and
            // timer back until Performance.AllowPlayerAction becomes true, so the countdown cannot
            // start while opening animations are still running.
            StartCoroutine(perfo.Perform());
            yield return new WaitUntil(() => Performance.AllowPlayerAction);
            #endregion
            // StartTutorial sets Tutotialing to true and Counter waits on it, so the timer started
            // next stays frozen until TutorialCallback clears the flag.
            StartTutorial();
            StartCounter();
        }




        /// <summary>
        /// 开始这局游戏
        /// </summary>
        /// <param name="setting"></param>
        public void Startgame(Game_Setting setting)
        {
            // Expects hand, deck, the heroes and `side` to be set already by SetMyDeck, SetMyEnemy
            // and the Side setter. It stores the settings, hooks counters to the UI, seeds both
            // mana bars, queues the opening draws and turn 0, settles the event queue and launches
            // EntreAnimation.
            CustomPrint.Q.print("开始游戏", CustomPrint.Q.PrintType.log);
            #region grid的初始化
            Game_setting = setting;
            // Resets the statistics that FinishGame later increments with "win" or "lost".
            Grid_Statistic.Clear();
            hand.Side = side;
            ehand.Side = (1 - side);
            #endregion
            #region 值的监听
            // Each listener writes its second argument (the new count) into the matching UI text
            // and ignores the first; every call to Startgame subscribes another set.
            Grave.Current_Number_Listener += new Action<int, int>((x, y) => { ui.tdeadnb.text = y.ToString(); });
            Egrave.Current_Number_Listener += new Action<int, int>((x, y) => { ui.tedeadnb.text = y.ToString(); });
            Deck.Current_Number_Listener += new Action<int, int>((x, y) => { ui.tdecknb.text = y.ToString(); });
            Edeck.Current_Number_Listener += new Action<int, int>((x, y) => { ui.tedecknb.text = y.ToString(); });
            Hand.Current_Number_Listener += new Action<int, int>((x, y) => { ui.thandnb.text = y.ToString(); });
            Ehand.Current_Number_Listener += new Action<int, int>((x, y) => { ui.tehandnb.text = y.ToString(); });
            #endregion
            #region 初始化资源池
            // For each bar, Increase raises the maximum and Regenerate adds crystals; the true
            // argument selects the enemy bar, as in IncreaseEnemyMana.
            ui.manabar.Increase(Game_setting.Cristal_Initial_Max_M);
            ui.manabar.Increase(Game_setting.Cristal_Initial_Max_E,true);
            ui.manabar.Regenerate(Game_setting.Cristal_Initial_Generation_M);
            ui.manabar.Regenerate(Game_setting.Cristal_Initial_Generation_E, true);
            #endregion
            #region 初始抽牌
            // The draws always go to side 0 first and then side 1; only the counts swap. With
            // current_acting_side equal to side, side 0 draws Draw_Number_Initial_M. Otherwise
            // side 0 draws Draw_Number_Initial_E and side 1 draws the _M count. Example with
            // Puzzle settings, side 0 and current_acting_side 0: four transfer events for side 0
            // and none for side 1.
            if (current_acting_side == side)
            {
                for (int i = 0; i < Game_setting.Draw_Number_Initial_M; i++)
                {
                    GridEventManager.instance.EnQueueEvent(new GridEvent_Transfer_Storage()
                    {
                        Depart = GetDeck_By_Side(0),
                        Destination = GetHand_By_Side(0)
                    });
                }
                for (int i = 0; i < Game_setting.Draw_Number_Initial_E; i++)
                {
                    GridEventManager.instance.EnQueueEvent(new GridEvent_Transfer_Storage()
                    {
                        Depart = GetDeck_By_Side(1),
                        Destination = GetHand_By_Side(1)
                    });
                }

            }
            else
            {
                for (int i = 0; i < Game_setting.Draw_Number_Initial_E; i++)
                {
                    GridEventManager.instance.EnQueueEvent(new GridEvent_Transfer_Storage()
                    {
                        Depart = GetDeck_By_Side(0),
                        Destination = GetHand_By_Side(0)
                    });
                }
                for (int i = 0; i < Game_setting.Draw_Number_Initial_M; i++)
                {
                    GridEventManager.instance.EnQueueEvent(new GridEvent_Transfer_Storage()
                    {
                        Depart = GetDeck_By_Side(1),
                        Destination = GetHand_By_Side(1)
                    });
                }
            }
            #region 开启第一个回合
            // Turn 0 always belongs to side 0, and its mana and draw events are queued after the
            // opening draws. StartTurn also sets counterOn and cpt, but Counter does not run until
            // EntreAnimation calls StartCounter.
            StartTurn(0);
            #endregion
            #endregion
            #region 在游戏开始阶段加入占位符
            // The game-start event is queued after all draw and mana events, and Settle is called
            // once the whole opening is in the queue.
            GridEventManager.instance.EnQueueEvent(new GridEvent_Game_Start());
            GridEventManager.instance.Settle();
            #endregion
            #region 开启动画
            // The coroutine runs on AssetBundleLoader's MonoBehaviour rather than on this one, so
            // its lifetime follows that object.
            AssetBundleLoader.Current.StartCoroutine(EntreAnimation());
            #endregion
        }
        /// <summary>
        /// 装载我方的卡组
        /// </summary>
        /// <param name="deckinfo"></param>
        public IEnumerator SetMyDeck(GameDeckInfo deckinfo)
        {
            // Logs the hero key and the card keys, joined with spaces, before building anything.
            CustomPrint.Q.print("加载我方卡组 " + deckinfo.pk_hero, CustomPrint.Q.PrintType.load);
            string line = string.Empty;
            foreach (var item in deckinfo.CardKey)
            {
                line += item + " ";
            }
            CustomPrint.Q.print("卡组内容：\n" + line, CustomPrint.Q.PrintType.load);
            IEnumerator hero_res = Hero.CreateHeroInstance(deckinfo.pk_hero,transform.Find("herocase"));
            // Hero.CreateHeroInstance runs as a nested coroutine, and the hero is read from its
            // last yielded value, so that coroutine must finish by yielding the Hero instance.
            yield return StartCoroutine((IEnumerator)hero_res);
            hero = hero_res.Current as Hero;
            // Both hero and deck take the value of `side` at this moment, so the Side setter must
            // be called before this coroutine.
            hero.Side = Side;
            deck.Side = side;
            yield return new WaitForEndOfFrame();
            #region 初始化牌库
            // The deck receives a new List copy of the card keys, not deckinfo's own list.
            yield return StartCoroutine(deck.ChargePiece(new List<string>(deckinfo.CardKey.ToArray())));
            #endregion
            // Starts the hand's usable-card display only after the deck has been filled.
            Hand.StartShowUsable();
        }
        /// <summary>
        /// 装载敌方卡组
        /// </summary>
        /// <param name="deckinfo"></param>
        public IEnumerator SetMyEnemy(GameDeckInfo enemy_deck)
        {
            CustomPrint.Q.print("加载敌方卡组 " + enemy_deck.pk_hero, CustomPrint.Q.PrintType.load);
            string line = string.Empty;
            foreach (var item in enemy_deck.CardKey)
            {
                line += item + " ";
            }
            CustomPrint.Q.print("卡组内容：\n" + line, CustomPrint.Q.PrintType.load);
            // Mirrors SetMyDeck for the enemy under "eherocase". The enemy deck and hero take 1 -
            // side, for example 1 when this client is side 0.
            IEnumerator hero_res = Hero.CreateHeroInstance(enemy_deck.pk_hero,transform.Find("eherocase"));
            yield return StartCoroutine((IEnumerator)hero_res);
            ehero =  hero_res.Current as Hero;
            edeck.Side = (1 - side);
            yield return StartCoroutine(edeck.ChargePiece(new List<string>(enemy_deck.CardKey.ToArray())));
            ehero.Side = 1 - Side;
            yield return null;
        }
        #region Tutorial
        /// <summary>
        /// 视情况开启游戏教程播放
        /// </summary>
        public void StartTutorial()
        {
            CustomPrint.Q.print("尝试开始教程", CustomPrint.Q.PrintType.load);
            // Tutotialing is set before the lookup, so the countdown is held even during the frame
            // in which the tutorial starts.
            TutorialManager tutotial = FindObjectOfType<TutorialManager>();
            Tutotialing = true;
            #region 尝试教程
            if (tutotial == null)
            {
                // With no TutorialManager in the scene, the callback runs immediately and play
                // begins without a tutorial.
                TutorialCallback();
                return;
            }
            // The manager receives TutorialCallback and clears Tutotialing through it when the
            // tutorial ends.
            tutotial.StartTutorial(TutorialCallback);
            #endregion
        }
        /// <summary>
        /// 结束教程后，可以开始游戏
        /// </summary>
        void TutorialCallback()
        {
            CustomPrint.Q.print("确认结束教程", CustomPrint.Q.PrintType.load);
            Tutotialing = false;
        }
        #endregion

        #region fungus
        /// <summary>
        /// 开始一段fungus ,暂停游戏
        /// </summary>
        public void StartFungus()
        {
            // Only pauses the turn countdown through Fungusing; nothing else in this class checks
            // the flag.
            CustomPrint.Q.print("开始剧情", CustomPrint.Q.PrintType.load);
            Fungusing = true;
        }

        public void StopFungus()
        {
            CustomPrint.Q.print("结束剧情", CustomPrint.Q.PrintType.load);
            // Once the flag is cleared, Counter resumes if the tutorial, performance and counterOn
            // conditions also allow it.
            Fungusing = false;
        }
        #endregion

       /// <summary>
       /// Read by Counter every tick; TutorialCallback clears it.
       /// </summary>
       public bool Tutotialing { get => tutotialing; set => tutotialing = value; }
        public bool Fungusing { get => fungusing; set => fungusing = value; }

        #region 目标显示与定位
        /// <summary>
        /// 显示目标范围的攻击对象对象，
        /// 此方法能够被一旦调用就能多次调用，实现叠加
        /// </summary>
        /// <param name="targets"></param>
        public void ShowAvailableTarget(List<ISelectableGridObject> targets)
        {
            // Adds to the existing record without clearing it, so several calls stack highlights,
            // and an item passed twice is stored twice and gets HideAvailable twice later.
            foreach (ISelectableGridObject item in targets)
            {
                showing_available.Add(item);
                item.ShowAvailable();
            }
        }

        /// <summary>
        /// 隐藏上一次的显示范围，重置记录
        /// </summary>
        public void HideAvailableTarget()
        {
            // Un-highlights everything recorded since the last hide, then empties the record so
            // the next Show starts fresh.
            foreach (ISelectableGridObject item in showing_available)
            {
                item.HideAvailable();
            }
            showing_available.Clear();
        }

        /// <summary>
        /// 显示将要攻击的目标
        /// </summary>
        /// <param name="targets"></param>
        public void ShowAttackTarget(List<ISelectableGridObject> targets)
        {
            foreach (ISelectableGridObject item in targets)
            {
                // Uses the same accumulate-then-clear scheme as showing_available, with ShowAimed
                // and HideAimed in place of the available markers.
                showing_attack.Add(item);
                item.ShowAimed();
            }
        }
        /// <summary>
        /// 隐藏将要攻击的目标
        /// </summary>
        public void HideAttackTarget()
        {
            foreach (ISelectableGridObject item in showing_attack)
            {
                item.HideAimed();
            }
            showing_attack.Clear();
        }
        /// <summary>
        /// 根据鼠标的屏幕坐标尝试定位它在Grid中的位置，并获取相关的物体
        /// </summary>
        /// <param name="mousepos">鼠标的屏幕坐标</param>
        /// <returns>它在Grid中的位置，并获取相关的物体</returns>
        public ISelectableGridObject Get_Interested_Target(Vector2 mousepos)
        {
            // The arithmetic takes the argument in the same units as transform.position, with each
            // tile one unit wide and tile (0,0) centred on the Grid's position. Example: Grid at
            // (2,3) and point (4.2,3.4) give x=2.7 and y=0.9, so row 2 and column 0.
            float x = mousepos.x - (transform.position.x - 0.5f);
            float y = mousepos.y - (transform.position.y - 0.5f);
            // The int cast truncates toward zero, so a point up to one extra unit left of or below
            // the board still maps to row or column 0, while points further out fall into the null
            // return.
            int row = (int)x;
            int col = (int)y;
            if (row >= 0 && col >= 0 && row < Tilelist.GetLength(0) && col < Tilelist.GetLength(1))
            {
                Tile tile = Tilelist[row, col];
                // An occupied tile yields its Piece and an empty tile yields the Tile itself, so
                // callers receive the object to act on.
                return tile.Piece == null ? (ISelectableGridObject)tile : (ISelectableGridObject)tile.Piece;
            }
            return null;
        }

        /// <summary>
        /// Same lookup as Get_Interested_Target but from board coordinates, with null outside the
        /// tile array.
        /// </summary>
        public ISelectableGridObject Intpair_to_object(IntPair pair)
        {
            int x = pair.x;
            int y = pair.y;
            if (x >= 0 && y >= 0 && x < Tilelist.GetLength(0) && y < Tilelist.GetLength(1))
            {
                Tile tile = Tilelist[x, y];
                return tile.Piece == null ? (ISelectableGridObject)tile : (ISelectableGridObject)tile.Piece;
            }
            return null;
        }

        /// <summary>
        /// Inverse of Intpair_to_object for pieces and tiles; any other object, including null,
        /// gives the sentinel (-1,-1).
        /// </summary>
        public IntPair Object_to_Intpair(ISelectableGridObject obj)
        {
            if(obj is Piece)
            {
                return (obj as Piece).Coordinate;
            }
            if(obj is Tile)
            {
                return (obj as Tile).Coordinate;
            }
            return new IntPair(-1,-1);
        }
        #endregion

        #region 网络：请求行动
        /// <summary>
        /// 向服务器发送部署随从的请求
        /// </summary>
        /// <param name="x">x位置</param>
        /// <param name="y">y位置</param>
        /// <param name="n">卡牌在手牌的序次</param>
        public void AskPutPiece(Tile tile, Piece p, int side, ISelectableGridObject battle_cry_target)
        {
            // The server receives the card's index in this client's own hand, not the Piece
            // object, and the side argument is sent as given, not taken from `side`.
            network.PutPiece(tile.Coordinate.x, tile.Coordinate.y, hand.GetIdx(p), side, battle_cry_target);
        }

        public void AskSpellOnTarget(Spell sp, ISelectableGridObject target, int side,IntPair addtarget)
        {
            // Only the x and y of addtarget are sent; the spell is also identified by its index in
            // the local hand.
            network.CastSpellOnTarget(hand.GetIdx(sp), target, side, addtarget.x, addtarget.y);
        }

        public void AskSkillOnTarget(Skill s, ISelectableGridObject target)
        {
            // Skills are sent as the integer from SkillToInt and always carry this client's side;
            // Skill.InToSkill turns that integer back into a Skill in SkillOnTarget.
            network.SkillOnTarget(s.SkillToInt, target, side,null);
        }

        /// <summary>
        /// 向服务器发送结束回合的请求
        /// </summary>
        public void AskEndTurn()
        {
            // While the selector reports Ignore, the request is dropped without sending anything.
            if(Selector.Current.Ignore)
            {
                return;
            }

            CustomPrint.Q.print("结束回合",CustomPrint.Q.PrintType.log);
            // Resets the selector before the request goes out; the server receives nextturn (the
            // side that plays next) and the current turn count.
            Selector.Current.Init();
            network.Endturn(nextturn, nbturn);
        }

        public void AskDrawCardManually()
        {
            if (Selector.Current.Ignore)
            {
                return;
            }

            // The selector is reset before the mana check, so a refused draw still clears any
            // selection in progress.
            Selector.Current.Init();
            // Compares own draw cost with current crystals. Example: cost 1 with 0 crystals shows
            // the not-enough feedback and sends nothing; with 1 crystal the request is sent.
            if (Game_setting.Draw_Card_Cost_M > ui.manabar.Cristalnb)
            {
                ui.manabar.Notenough();
                return;
            }
            network.DrawCardManually(side);
        }

        public void AskSurrender()
        {
            // Unlike the other requests, surrender is sent even while the selector is set to
            // ignore input.
            network.Surrender(side);
        }
        #endregion

        /// <summary>
        /// 客户端本地预测服务器，并且按照理想的状态播放动画
        /// 
        /// 我方行动，本地运行
        /// 敌方行动，等待服务器，无需运行
        /// 
        /// 服务器：转发敌方行动 转回复敌方行动
        /// 
        /// 服务器只作为信息储存凭证
        /// </summary>
        #region Action_local_predict
        /// <summary>
        /// 在棋盘上放置一个随从
        /// </summary>
        /// <param name="x">x坐标</param>
        /// <param name="y">y坐标</param>
        /// <param name="n">卡牌在手中的序列</param>
        /// <param name="pside">玩家所在阵营</param>
        public void PutPiece(int x,int y,int n,int pside,ISelectableGridObject battle_cry_target = null, int battlecry = 1, Action<Dordaria._GridEvent.GridEvent_Piece_Enter_Grid> callback = null, GridEvent_Piece_Enter_Grid.PutMode putMode = GridEvent_Piece_Enter_Grid.PutMode.PutAroundIfFilled)
        {
            // Takes the card at index n out of the acting side's hand, refreshes both hand
            // counters, then queues mana spending ahead of the enter-grid event. If that card is
            // not a Piece, p is null, p.Cost throws, and the catch only logs, so no event is
            // queued.
            Piece p;
            try
            {
                p = ((pside == side) ? hand : ehand).Get_Card(n) as Piece;
                ui.thandnb.text = hand.Current_Number.ToString();
                ui.tehandnb.text = ehand.Current_Number.ToString();
                GridEventManager.instance.EnQueueEvent(new GridEvent_Use_Mana()
                {
                    side = pside,
                    quantity = p.Cost
                });
                // PutAroundIfFilled is the default mode, so a blocked tile sends the piece to a
                // neighbouring tile when RealPutPiece handles the event.
                GridEvent_Piece_Enter_Grid events = new GridEvent_Piece_Enter_Grid()
                {
                    ThePiece = p,
                    BattleCry = battlecry,
                    Side = pside,
                    BattleCry_Target = battle_cry_target,
                    Coordinates = new IntPair(x, y),
                    putMode = putMode
                };
                // A null callback leaves the event's Callback unchanged.
                events.Callback += callback;
                GridEventManager.instance.EnQueueEvent(events);
            }
            catch (Exception e)
            {
                CustomPrint.Q.print("######生成随从放置事件时出现了错误######", CustomPrint.Q.PrintType.error);
                // The detail message is built in its own try, so a failure while formatting it is
                // logged separately and the original exception is still printed afterwards.
                try
                {
                    string s = string.Empty;
                    s += "X:" + x + " Y:" + y + " n:" + n + " 阵营:" + pside + " BattleCry_Target:" + battle_cry_target + " 战吼次数:" + battlecry + " 回调:" + callback + " putmode:" + putMode + " \n";
                    CustomPrint.Q.print(s, CustomPrint.Q.PrintType.error);
                }
                catch
                {
                    CustomPrint.Q.print("获取错误信息失败", CustomPrint.Q.PrintType.error);
                }
                CustomPrint.Q.print(e, CustomPrint.Q.PrintType.error);

            }

        }
        /// <summary>
        /// 技能的使用
        /// </summary>
        /// <param name="n"></param>
        /// <param name="skill_target"></param>
        /// <param name="skside"></param>
        public void SkillOnTarget(int n, ISelectableGridObject skill_target, int skside, Action<GridEvent_Use_Skill> callback = null)
        {
            try
            {
                // Mana is charged to the side whose turn it is, not to skside. Example: side 0
                // while side 1 is acting charges side 1, whatever skside says.
                Skill s = Skill.InToSkill(n);
                if (current_acting_side == side)
                {
                    GridEventManager.instance.EnQueueEvent(new GridEvent_Use_Mana()
                    {
                        side = side,
                        quantity = s.Cost
                    });
                }
                else
                {
                    GridEventManager.instance.EnQueueEvent(new GridEvent_Use_Mana()
                    {
                        side = 1 - side, quantity = s.Cost
                    });
                }
                GridEvent_Use_Skill events = new GridEvent_Use_Skill()
                {
                    TheSkill = s,
                    target = skill_target,
                    Side = skside
                };
                events.Callback += callback;
                GridEventManager.instance.EnQueueEvent(events);
            }
            catch (Exception e)
            {
                CustomPrint.Q.print("######生成英雄技能事件时出现了错误######", CustomPrint.Q.PrintType.error);
                try
                {
                    string s = string.Empty;
                    s += " target:" + skill_target + "\n";
                    CustomPrint.Q.print(s, CustomPrint.Q.PrintType.error);
                }
                catch
                {
                    CustomPrint.Q.print("获取错误信息失败", CustomPrint.Q.PrintType.error);
                }
                CustomPrint.Q.print(e, CustomPrint.Q.PrintType.error);
            }
        }
        /// <summary>
        /// 在目标上使用指定序位的法术
        /// </summary>
        /// <param name="n">序位</param>
        /// <param name="spell_target">法术目标</param>
        /// <param name="pside">使用法术的玩家阵营</param>
        public void SpellOnTarget(int n, ISelectableGridObject spell_target, int pside,int tx = -1,int ty = -1)
        {
            try
            {
                // The hand and graveyard are chosen together from pside, so the spell is taken
                // from and discarded into the same side's zones.
                Spell s;
                Hand hd;
                Graveyard gy;
                if (pside == side)
                {
                    hd = hand;
                    gy = grave;
                }
                else
                {
                    hd = ehand;
                    gy = egrave;
                }
                s = hd.Get_Card(n) as Spell;
                ui.thandnb.text = hand.Current_Number.ToString();
                ui.tehandnb.text = ehand.Current_Number.ToString();
                GridEventManager.instance.EnQueueEvent(new GridEvent_Use_Mana()
                {
                    side = pside,
                    quantity = s.Cost
                });
                // The spell enters the graveyard when the cast is queued, before the queued cast
                // event has run.
                gy.Add_Card(s);
                GridEventManager.instance.EnQueueEvent(new GridEvent_Cast_Spell()
                {
                    TheSpell = s, Side = pside, target = spell_target
                });
            }
            catch (Exception e)
            {
                CustomPrint.Q.print("######生成使用法术事件时出现了错误######", CustomPrint.Q.PrintType.error);
                try
                {
                    string s = string.Empty;
                    s += " target:" + spell_target + " n:" + n + " 阵营:" + pside + " \n";
                    CustomPrint.Q.print(s, CustomPrint.Q.PrintType.error);
                }
                catch
                {
                    CustomPrint.Q.print("获取错误信息失败", CustomPrint.Q.PrintType.error);
                }
                CustomPrint.Q.print(e, CustomPrint.Q.PrintType.error);

            }
        }
        /// <summary>
        /// 开启阵营指定的回合
        /// </summary>
        /// <param name="nextside">阵营</param>
        public void StartTurn(int nextside)
        {
            // Switches the acting side and precomputes nextturn as the other side (0 gives 1, 1
            // gives 0); AskEndTurn and CheckEndturn send that value.
            CustomPrint.Q.print("进入玩家" + nextside + "的回合", CustomPrint.Q.PrintType.log);
            current_acting_side = nextside;
            nextturn = 1 - current_acting_side;
            //水晶回复阶段
            if (current_acting_side == side)
            {
                perfo.Add(ui.PMyTurnStart());
                GridEventManager.instance.EnQueueEvent(new GridEvent_Increase_Mana()
                {
                    side = current_acting_side,
                    quantity = game_setting.Cristal_Current_Generation_M += game_setting.Cristal_Accelerate_Generation_M,
                    quantity_max = Game_setting.Cristal_Increase_Max_M,
                });
            }
            else
            {
                perfo.Add(ui.PEnemyTurnStart());
                // The enemy uses its own counters. Under Puzzle settings both are 0, so the enemy
                // turn queues an increase of 0 crystals.
                GridEventManager.instance.EnQueueEvent(new GridEvent_Increase_Mana()
                {
                    side = current_acting_side,
                    quantity = game_setting.Cristal_Current_Generation_E += game_setting.Cristal_Accelerate_Generation_E,
                    quantity_max = Game_setting.Cristal_Increase_Max_E
                });
            }
            #region 抽卡指令
            if (current_acting_side == side)
            {
                // The _M draw count applies when the turn is this client's and the _E count
                // otherwise; both read and write the acting side's deck and hand.
                for (int i = 0; i < Game_setting.Draw_Number_Each_Turn_M; i++)
                {
                    GridEvent_Transfer_Storage gets = new GridEvent_Transfer_Storage();
                    gets.Depart = GetDeck_By_Side(current_acting_side);
                    gets.Destination = GetHand_By_Side(current_acting_side);
                    GridEventManager.instance.EnQueueEvent(gets);
                }
            }
            else
            {
                for (int i = 0; i < Game_setting.Draw_Number_Each_Turn_E; i++)
                {
                    GridEvent_Transfer_Storage gets = new GridEvent_Transfer_Storage();
                    gets.Depart = GetDeck_By_Side(current_acting_side);
                    gets.Destination = GetHand_By_Side(current_acting_side);
                    GridEventManager.instance.EnQueueEvent(gets);
                }
            }
            #endregion
            // Counts turns of both sides, so one round (ours plus the enemy's) adds 2.
            nbturn++;
            #region 当前动作阵营开始自己的回合
            // Only the acting side's hand shows playable cards; EndTurn switches it off again.
            GetHand_By_Side(current_acting_side).Showing_Usable = true;

            #region 计时器开始
            // Resets the countdown to the full round time and re-arms the counter that
            // CheckEndturn switched off.
            counterOn = true;
            cpt = Game_setting.SingleRoundTime;
            #endregion
            #endregion
        }
        /// <summary>
        /// 结束当前指定阵营的回合
        /// </summary>
        /// <param name="nextside"></param>
        public void EndTurn(int nextside)
        {
            try
            {
                // Turns off the playable-card display for the side that is finishing, before any
                // resolution.
                GetHand_By_Side(current_acting_side).Showing_Usable = false;
                #region 结束当前回合
                Stopwatch st = new Stopwatch();
                st.Start();
                // The end-of-turn UI animation is queued first, so it plays before the animations
                // produced by resolution.
                perfo.Add(ui.PEndTurn(perfo));
                #region 依据卡牌逻辑结算
                // The battle-start event is executed directly, then the Start, Battle and End
                // phases run in that fixed order, and the after-battle event carries the side that
                // just acted before the queue is settled.
                new GridEvent_Battle_Phase_Start().Excute();
                GridEventManager.instance.Run(GridEventManager.GamePhase.Start);
                CustomPrint.Q.print("回合开始阶段行动完毕", CustomPrint.Q.PrintType.log);
                GridEventManager.instance.Run(GridEventManager.GamePhase.Battle);
                CustomPrint.Q.print("战斗阶段行动完毕", CustomPrint.Q.PrintType.log);
                GridEventManager.instance.Run(GridEventManager.GamePhase.End);
                CustomPrint.Q.print("回合结束阶段行动完毕", CustomPrint.Q.PrintType.log);
                new GridEvent_After_Battle_Phase_End() { Side = Current_acting_side }.Excute();
                GridEventManager.instance.Settle();
                #endregion

                // Runs after the phases are settled, so only pieces still on the board count
                // toward hero damage.
                HeroDamagePhase();
                #region 行动顺序排序至下一回合
                RedistributOrdre();
                #endregion
                // Settles again so the hero damage events just queued are resolved before the next
                // turn opens.
                GridEventManager.instance.Settle();
                st.Stop();
                CustomPrint.Q.print("本次逻辑运行用时 " + st.ElapsedMilliseconds + "ms", CustomPrint.Q.PrintType.success);
                #endregion
                CustomPrint.Q.print("玩家" + Current_acting_side + " 回合结算完毕", CustomPrint.Q.PrintType.log);
                // Reached only without an exception; when a non-Game_Over exception is caught
                // below, it is logged and the next turn is not started.
                StartTurn(nextside);
            }
            catch (Game_Over) //游戏结束抛掷的异常需要特殊处理
            {
                // Game_Over from FinishGame passes through unchanged so callers see the end of the
                // game; every other exception is logged here.
                throw;
            }
            catch (Exception e)
            {
                CustomPrint.Q.print("######回合结束时出现了错误######", CustomPrint.Q.PrintType.error);
                try
                {
                    string s = string.Empty;
                    s += "nextside:" + nextside + " myturn:" + (current_acting_side == side) + " \n";
                    CustomPrint.Q.print(s, CustomPrint.Q.PrintType.error);
                }
                catch
                {
                    CustomPrint.Q.print("获取错误信息失败", CustomPrint.Q.PrintType.error);
                }
                CustomPrint.Q.print(e, CustomPrint.Q.PrintType.error);

            }
        }
        /// <summary>
        /// 指定阵营花费水晶手动抽一张牌
        /// </summary>
        /// <param name="side">阵营</param>
        public void DrawCardManually(int side)
        {
            try
            {
                // The `side` in this method is the parameter, and `Side` is the property for this
                // client. An empty deck returns early, so no mana is spent.
                if (GetDeck_By_Side(side).All_Card.Count == 0)
                {
                    return;
                }
                GridEventManager.instance.EnQueueEvent(new GridEvent_Use_Mana()
                {
                    side = side,
                    quantity = (side != Side) ? Game_setting.Draw_Card_Cost_E : Game_setting.Draw_Card_Cost_M
                });
                GridEventManager.instance.EnQueueEvent(new GridEvent_Transfer_Storage()
                {
                    Depart = GetDeck_By_Side(side),
                    Destination = GetHand_By_Side(side)
                });
            }
            catch (Exception e)
            {
                CustomPrint.Q.print("######生成抽卡事件时出现了错误######", CustomPrint.Q.PrintType.error);
                try
                {
                    string s = string.Empty;
                    s += "阵营" + side + " \n";
                    CustomPrint.Q.print(s, CustomPrint.Q.PrintType.error);
                }
                catch
                {
                    CustomPrint.Q.print("获取错误信息失败", CustomPrint.Q.PrintType.error);
                }
                CustomPrint.Q.print(e, CustomPrint.Q.PrintType.error);
            }
        }
        /// <summary>
        /// 指定阵营投降
        /// </summary>
        /// <param name="side">投降的阵营</param>
        internal void Surrender(int side)
        {
            // The side that surrenders loses: this client surrendering gives FinishGame(false),
            // the other side gives FinishGame(true). Both branches throw Game_Over, so this method
            // never returns normally.
            if (side == Side)
            {
                FinishGame(false);
            }
            else
            {
                FinishGame(true);
            }
        }
        /// <summary>
        /// 将随从实际放置到棋盘上，位置被占用时按放置模式处理
        /// </summary>
        /// <returns>放置成功的随从，失败时返回null</returns>
        public Piece RealPutPiece(Piece p, IntPair Coordinates, int pside, int battlecry, GridEvent_Piece_Enter_Grid.PutMode putMode)
        {
            try
            {
                // The piece's coordinates and card state are written before the occupancy check,
                // so a piece sent to the graveyard still carries the requested coordinates.
                p.Coordinate = Coordinates;
                p.Current_Postion = CardState.Grid;
                p.Storage = null;
                // The indexer also returns null for coordinates off the board, so those skip the
                // conflict handling.
                if (this[Coordinates] != null)
                {
                    List<List<IntPair>> candidates = null;
                    switch (putMode)
                    {
                        case GridEvent_Piece_Enter_Grid.PutMode.CancelIfFilled:
                            // CancelIfFilled discards the piece into its own side's graveyard and
                            // reports failure with null.
                            GetGraveyard_By_Side(p.Side).Add_Card(p);
                            return null;
                        case GridEvent_Piece_Enter_Grid.PutMode.PutAroundIfFilled:
                            // PutAroundIfFilled searches the square around the piece and
                            // PutRandomIfFilled the whole map; both produce groups of candidate
                            // coordinates.
                            candidates = p.SelectTiles(Attacktypes.square, false);
                            break;
                        case GridEvent_Piece_Enter_Grid.PutMode.PutRandomIfFilled:
                            candidates = p.SelectTiles(Attacktypes.wholemap, false);
                            break;
                        case GridEvent_Piece_Enter_Grid.PutMode.CleanTileIfFilled:
                            // CleanTileIfFilled kills the occupant at once through a death event
                            // with LastWord 0 and no source, then places the new piece on the same
                            // tile.
                            new GridEvent_Death()
                            {
                                LastWord = 0,
                                Victim = Tilelist[p.X, p.Y].Piece,
                                source = null
                            }.Excute();
                            break;
                    }
                    if (putMode != GridEvent_Piece_Enter_Grid.PutMode.CleanTileIfFilled)
                    {
                        // With no free candidate the piece goes to the graveyard and the method
                        // returns null, as in CancelIfFilled.
                        if (candidates.Count == 0)
                        {
                            GetGraveyard_By_Side(p.Side).Add_Card(p);
                            return null;
                        }
                        // Picks a candidate group by a random number modulo the group count and
                        // uses its first pair. Example: three groups and Next() returning 7 select
                        // group 1.
                        IntPair chosen = candidates[Rand.Current.Next() % candidates.Count][0];
                        p.X = chosen.x;
                        p.Y = chosen.y;
                    }
                }
                // Init runs before the piece is placed on its tile and added to all_piece.
                p.Init();
                Tilelist[p.X, p.Y].PutPiece(p);
                // A Charge piece goes to the front of the action list and any other to the back;
                // RedistributOrdre then applies the Quick and Slow rules and renumbers.
                if (p.Abilitylist.Exist<Charge>())
                {
                    all_piece.Insert(0, p);
                }
                else
                {
                    all_piece.Add(p);
                }
                RedistributOrdre();
                return p;
            }
            catch (Exception e)
            {
                CustomPrint.Q.print("######real召唤随从时出现了错误######", CustomPrint.Q.PrintType.error);
                try
                {
                    string s = string.Empty;
                    s += "随从名" + p.Piecename + " X:" + p.X + " Y:" + p.Y + " 战吼次数:" + battlecry + " 回调: putmode:" + putMode + " \n";
                    CustomPrint.Q.print(s, CustomPrint.Q.PrintType.error);
                }
                catch
                {
                    CustomPrint.Q.print("获取错误信息失败", CustomPrint.Q.PrintType.error);
                }
                CustomPrint.Q.print(e, CustomPrint.Q.PrintType.error);
                // Any exception during placement is logged and reported as null, like a failed
                // placement.
                return null;
            }
        }
        /// <summary>
        /// 仿照白夜极光的规则
        /// 每个非玩家随从对其敌方英雄造成1点伤害
        /// </summary>
        public void HeroDamagePhase()
        {
            // Resets Attacked on every piece and counts non-player pieces per side; own pieces are
            // not counted under the Boss rule. Example: side 0 with two own pieces and one enemy
            // piece (plus one enemy Player_Piece) gives dmg=2 to the enemy hero and edmg=1 to
            // ours.
            int dmg = 0, edmg = 0;
            List<KeyValuePair<Piece, bool>> vpiece = new List<KeyValuePair<Piece, bool>>();
            foreach (Piece p in all_piece)
            {
                p.Attacked = false;
                if (p.Side != side)
                {
                    if (!p.Abilitylist.Exist<Player_Piece>())
                    {
                        edmg++;
                        // The flag records direction for the animation: true for own pieces flying
                        // to the enemy bar, false for enemy pieces flying to ours.
                        vpiece.Add(new KeyValuePair<Piece, bool>(p, false));
                    }
                }
                else
                {
                    if (!p.Abilitylist.Exist<Player_Piece>())
                    {
                        if (Game_setting.Rule != Score_Rule.Boss)
                        {
                            dmg++;
                            vpiece.Add(new KeyValuePair<Piece, bool>(p, true));
                        }
                    }
                }
            }
            // The hero of the non-acting side is damaged first: on our turn the enemy hero's event
            // is queued before ours, on the enemy's turn the order is reversed.
            if (current_acting_side == side)
            {
                GridEventManager.instance.EnQueueEvent(new GridEvent_Hero_Damage() { damage = dmg, TheHero = GetHero_By_Side(1 - side), Damage_By_Rule = true });
                GridEventManager.instance.EnQueueEvent(new GridEvent_Hero_Damage() { damage = edmg, TheHero = GetHero_By_Side(side), Damage_By_Rule = true });
            }
            else
            {
                GridEventManager.instance.EnQueueEvent(new GridEvent_Hero_Damage() { damage = edmg, TheHero = GetHero_By_Side(side), Damage_By_Rule = true });
                GridEventManager.instance.EnQueueEvent(new GridEvent_Hero_Damage() { damage = dmg, TheHero = GetHero_By_Side(1 - side), Damage_By_Rule = true });
            }
            // The missiles are queued as one Performance item carrying every piece that dealt
            // damage.
            Performance.Adds(HeroDamageAnim(vpiece, edmg, dmg));
        }
        /// <summary>
        /// 播放英雄受击的动画
        /// </summary>
        /// <param name="vpiece">飞向英雄的随从</param>
        /// <param name="dmg"></param>
        /// <returns></returns>
        IEnumerator HeroDamageAnim(List<KeyValuePair<Piece, bool>> vpiece, int dmg, int edmg)
        {
            // Callbacks fire 0.1 seconds apart, then after a final 0.5 seconds
            // Performance.Performing is cleared. Example: four pieces launch at 0, 0.1, 0.2 and
            // 0.3 seconds and the flag clears at 0.9 seconds.
            Sequence seq = DOTween.Sequence();
            foreach (var v in vpiece)
            {
                seq.AppendCallback(delegate
                {
                    // Own pieces target half a unit right of the enemy's green bar and enemy
                    // pieces half a unit left of ours.
                    HitHeroAnim(v.Key.transform.position, v.Value?ui.greenEhpbar.transform.position + new Vector3(0.5f,0): ui.greenHpbar.transform.position - new Vector3(0.5f,0), dmg);

                }).AppendInterval(0.1f);
            }
            seq.AppendInterval(0.5f).AppendCallback((delegate { Performance.Performing = false; })).Play();
            // The coroutine ends after one frame; clearing Performing at the end of the tween is
            // what marks the animation as finished.
            yield return null;
        }
        /// <summary>
        /// 播放单个飞向英雄的特效效果
        /// </summary>
        /// <param name="v">随从位置</param>
        /// <param name="ve">英雄位置</param>
        /// <param name="dmg">伤害</param>
        void HitHeroAnim(Vector2 v,Vector2 ve,int dmg)
        {
            // Each missile particle is destroyed after five seconds whether or not its path has
            // finished.
            ParticleSystem anim = Instantiate(AssetBundleLoader.Current.LoadAsset<ParticleSystem>("particle/standard", "Turn_End_Missile", true));
            StartCoroutine(GlobalConstants.DelayDestroy(anim.gameObject, 5f));
            anim.transform.position = v;
            anim.Play();
            // The control point is the midpoint pushed sideways by a third of the vertical
            // distance, to the left when the source x is 3 or more and to the right otherwise.
            // Example: v=(1,2), ve=(6,5) give midpoint (3.5,3.5) and offset 1, so (4.5,3.5).
            Vector2 pathm0 = (ve + v) / 2 + (float)((v.x >= 3) ? -1 : 1) * new Vector2((ve.y - v.y) / 3f, 0);
            // With SetSpeedBased, DOTween treats 0.5 as units per second rather than a duration,
            // so longer paths take longer; on arrival the missile stops and clears and a hit
            // particle plays at the target.
            DOTween.Sequence().Append(anim.transform.DOPath(new Vector3[] { pathm0, ve },0.5f,PathType.CatmullRom,PathMode.Full3D,10).SetEase(Ease.InQuad).SetSpeedBased().Play()).AppendCallback(() =>
            {
                anim.Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear);
                ParticleSystem anim1 = Instantiate(AssetBundleLoader.Current.LoadAsset<ParticleSystem>("particle/standard", "Hit", true));
                StartCoroutine(GlobalConstants.DelayDestroy(anim1.gameObject, 5f));
                anim1.transform.position = ve;
                anim1.Play();
            }).Play();
        }
        #endregion

        /// <summary>
        /// 结束游戏
        /// </summary>
        /// <param name="win">是否打赢</param>
        public void FinishGame(bool win)
        {
            // Records the result, notifies the server and interrupts the event manager before
            // throwing Game_Over, so every caller, including EndTurn and the debug keys, leaves
            // through that exception.
            if (win)
            {
                Grid_Statistic.Update("win", 1);
            }
            else
            {
                Grid_Statistic.Update("lost", 1);
            }
            network.Finishgame(win);
            GridEventManager.instance.Interrupt();
            throw new Game_Over("Game Over");
        }
        /// <summary>
        /// 加入结束动画
        /// </summary>
        /// <param name="win"></param>
        public void ShowFinishGameResult(bool win,string next_scene_name = "mainscene")
        {
            // Queues the win or lose animation instead of playing it at once, and stops the
            // countdown. next_scene_name is passed only to the win animation.
            CustomPrint.Q.print("游戏结束 是否胜利:"+win, CustomPrint.Q.PrintType.error);
            #region 在对局结束时输出本次统计
            if (win)
            {
                perfo.Add(ui.Pwin(next_scene_name));
            }
            else
            {
                perfo.Add(ui.Plost());
            }
            counterOn = false;
            #endregion
        }

        #region 操作资源点
        /// <summary>
        /// 为玩家增加水晶(上限增加，自动变成该数值)
        /// </summary>
        /// <param name="n"></param>
        public void IncreaseMana(int n,int max)
        {
            // Raises the own maximum by max, then regenerates n crystals, the same pair of calls
            // Startgame uses for the opening values.
            CustomPrint.Q.print("玩家" + side + "得到了" + n + "颗水晶，"+ max+"水晶最大值", CustomPrint.Q.PrintType.log);
            ui.manabar.Increase(max);
            ui.manabar.Regenerate(n);
        }
        /// <summary>
        /// 为敌方玩家增加水晶(上限增加，自动变成该数值)
        /// </summary>
        /// <param name="n"></param>
        public void IncreaseEnemyMana(int n, int max)
        {
            CustomPrint.Q.print("玩家" + (1 - side) + "得到了" + n + "颗水晶，" + max + "水晶最大值", CustomPrint.Q.PrintType.log);
            // Same as IncreaseMana on the enemy bar, selected by the true argument.
            ui.manabar.Increase(max,true);
            ui.manabar.Regenerate(n, true);
        }

        public void UseMana(int n)
        {
            CustomPrint.Q.print("玩家" + side + "使用了" + n + "颗水晶", CustomPrint.Q.PrintType.log);
            // Spending goes straight to the mana bar; AskDrawCardManually reads Cristalnb from the
            // same bar.
            ui.manabar.Use(n);
        }

        public void UseEnemyMana(int n)
        {
            CustomPrint.Q.print("玩家" + side + "使用了" + n + "颗水晶", CustomPrint.Q.PrintType.log);
            ui.manabar.Use(n,true);
        }
        #endregion

        #region 操作地图
        public void Tile_Transformation(Tile theTile, string tileType)
        {
            // Passes the tile's own coordinates and the type name to the map, which performs the
            // change.
            tile_map.Tile_Transformation(theTile.X, theTile.Y, tileType);
        }
        #endregion

        #region 顺位相关
        /// <summary>
        /// 对目前场上的随从进行动作重新排位
        /// 冲锋和迅捷的随从排到最前，迟缓的随从排到最后
        /// </summary>
        public void RedistributOrdre()
        {
            #region 总数重新分布
            #region 针对于迅捷位置以及冲锋召唤的位置重新掉动
            // Walking a reversed copy and inserting each Charge or Quick piece at index 0 keeps
            // their original relative order. Example: [A, B(Quick), C, D(Charge)] becomes [B, D,
            // A, C].
            List<Piece> buffuble = new List<Piece>(all_piece);
            buffuble.Reverse();
            for (int i = 0; i < buffuble.Count; i++)
            {
                Piece p = buffuble[i];
                if (p.Abilitylist.Exist<Charge>() || p.Abilitylist.Exist<Quick>())
                {
                    all_piece.Remove(p);
                    all_piece.Insert(0, p);
                }
            }
            // Slow pieces are then moved to the end in forward order, which also keeps their
            // order; a piece with both Quick and Slow ends up last because this pass runs second.
            buffuble = new List<Piece>(all_piece);
            for (int i = 0; i < buffuble.Count; i++)
            {
                Piece p = buffuble[i];
                if (p.Abilitylist.Exist<Slow>())
                {
                    all_piece.Remove(p);
                    all_piece.Add(p);
                }
            }
            #endregion
            // Ordre is 1-based and follows list position; in the example above B=1, D=2, A=3, C=4.
            for (int i = 0; i < all_piece.Count; i++)
            {
                all_piece[i].Ordre = i + 1;
            }
            #endregion
        }
        #endregion
        #region 玩家操作计时器相关
        #region 计时相关

        /// <summary>
        /// 开启计时器
        /// </summary>
        public void StartCounter()
        {
            // Does nothing unless the settings limit time; each call starts another Counter
            // coroutine.
            if (Game_setting.Limited_Time)
            {
                counterOn = true;
                StartCoroutine(Counter());
            }
        }
        IEnumerator Counter()
        {
            // Loops for the life of the coroutine. Each tick first waits until no story, tutorial
            // or animation is running and counterOn is set, then waits one second, shows cpt and
            // decrements it.
            cpt = Game_setting.SingleRoundTime;
            while (true)
            {
                yield return new WaitUntil(() => !Fungusing && !Tutotialing && !Performance.Performing && counterOn);
                yield return new WaitForSeconds(1);
                // The value is shown before the decrement. With SingleRoundTime 60 the display
                // runs 60 down to 0, and after 0 is shown cpt is -1 and the timeout check fires,
                // on the 61st tick.
                ui.tnbturn.text = (cpt--).ToString();
                if (cpt < 0)
                {
                    // CheckEndturn clears counterOn, so the loop sleeps in its wait until
                    // StartTurn re-arms the counter.
                    CheckEndturn();
                }
            }
        }

        /// <summary>
        /// 触发服务器强制结束回合
        /// </summary>
        public void CheckEndturn()
        {
            CustomPrint.Q.print("检测是否了一回合的时间超时", CustomPrint.Q.PrintType.error);
            // Stops further ticks and resets the selector before asking the server to check the
            // timeout with nextturn and the turn count.
            counterOn = false;
            Selector.Current.Init();
            network.CheckTimeOut(nextturn,nbturn);
        }
        #endregion
        #endregion

        #region 运作核心
        #region 指针类型
        public Tile GetTile(int x, int y)
        {
            // Returns null for coordinates outside the tile array; the first dimension is x and
            // the second y.
            if (x < 0 || y < 0 || x >= Tilelist.GetLength(0)  ||  y >= Tilelist.GetLength(1))
            {
                return null;
            }
            return Tilelist[x, y];
        }

        public Tile GetTile(IntPair intPair)
        {
            return GetTile(intPair.x, intPair.y);
        }

        public Tile[,] Tilelist
        {
            get
            {
                // Read from tile_map on every access, so it fails until LoadMap has run.
                return tile_map.Tiles;
            }
        }
        #endregion


        /// <summary>
        /// 获取当前战场上所有的随从
        /// </summary>
        public List<Piece> All_Pieces_Sorted_By_Order
        {
            // The live list, not a copy; changes made by callers affect action order directly.
            get { return all_piece; }
        }

        public List<Piece> this[Predicate<Piece> predicate]
        {
            get
            {
                // FindAll returns a new list in action order, so filtering keeps the ordering.
                return All_Pieces_Sorted_By_Order.FindAll(predicate);
            }
        }

        public Piece this[IntPair intPair]
        {
            get
            {
                // Delegates to the (x, y) indexer, so off-board pairs also return null.
                return this[intPair.x, intPair.y];
            }
        }

        /// <summary>
        /// 获取战场上指定行数，列数的物体.
        /// 物体可以是科技卡牌，可以是坐骑卡牌，可以是随从卡牌。本质是卡牌
        /// </summary>
        /// <param name="row"></param>
        /// <param name="col"></param>
        /// <returns></returns>
        public Piece this[int x, int y]
        {
            get
            {
                // Returns null both off the board and on an empty tile, so a null result does not
                // say which case applied.
                if (x < 0 || y < 0 || x >= Tilelist.GetLength(0)|| y >= Tilelist.GetLength(1))
                {
                   return null;
                }
                return Tilelist[x, y].Piece;
            }
        }
        
        public List<Tile> Empty_Tile
        {
            get
            {
                // Scans x in the outer loop and y in the inner, giving a new list in that order on
                // each access.
                List<Tile> res = new List<Tile>();
                Tile v;
                Tile[,] empty = Tilelist;

                int row = empty.GetLength(0), col = empty.GetLength(1);
                for (int i = 0; i < row; i++)
                {
                    for (int j = 0; j < col; j++)
                    {
                        v = empty[i, j];
                        if (v.Piece == null)
                        {
                            res.Add(v);
                        }
                    }
                }
                return res;
            }
        }
        /// <summary>
        /// 返回战场上当前可视的资源
        /// </summary>
        /// <param name="choice"></param>
        /// <param name="My_Side">随触阵营，这样当当前手牌为0是传入的阵营为0则选0</param>
        /// <returns></returns>
        public int this[Grid_Judgement.Countable_Target choice,int My_Side]
        {
            get
            {
                // Counts are relative to My_Side, not to this client. Example: side 0 and My_Side
                // 1 make Hand return the enemy hand count and EHand our own. Ally and Enemy count
                // board pieces by side; Piece counts all of them.
                switch (choice)
                {
                    case Grid_Judgement.Countable_Target.Hand:
                        return (Side == My_Side) ? Hand.Current_Number : Ehand.Current_Number;
                    case Grid_Judgement.Countable_Target.Deck:
                        return (Side == My_Side) ? this.Deck.Current_Number : this.Edeck.Current_Number;
                    case Grid_Judgement.Countable_Target.Graveyard:
                        return (Side == My_Side) ? Grave.Current_Number : Egrave.Current_Number;
                    case Grid_Judgement.Countable_Target.EHand:
                        return (Side != My_Side) ? Hand.Current_Number : Ehand.Current_Number;
                    case Grid_Judgement.Countable_Target.EDeck:
                        return (Side != My_Side) ? this.Deck.Current_Number : this.Edeck.Current_Number;
                    case Grid_Judgement.Countable_Target.EGraveyard:
                        return (Side != My_Side) ? Grave.Current_Number : Egrave.Current_Number;
                    case Grid_Judgement.Countable_Target.Ally:
                        return this[x => x.Side == My_Side].Count;
                    case Grid_Judgement.Countable_Target.Enemy:
                        return this[x => x.Side != My_Side].Count;
                    case Grid_Judgement.Countable_Target.Piece:
                        return this.All_Pieces_Sorted_By_Order.Count;
                    default:
                        // Any value outside the listed targets throws.
                        throw new Exception();
                }
            }
        }
        
        public ICard_Storage this[ShortCut.Storage choice,int My_Side]
        {
            get
            {
                // Uses the same My_Side-relative mapping as the count indexer, but returns the
                // storage itself; Spawn returns null.
                switch (choice)
                {
                    case ShortCut.Storage.MHand:
                        return (Side == My_Side) ? Hand : Ehand;
                    case ShortCut.Storage.MDeck:
                        return (Side == My_Side) ? Deck : Edeck;
                    case ShortCut.Storage.MGraveyard:
                        return (Side == My_Side) ? Grave : Egrave;
                    case ShortCut.Storage.EHand:
                        return (Side != My_Side) ? Hand : Ehand;
                    case ShortCut.Storage.EDeck:
                        return (Side != My_Side) ? Deck : Edeck;
                    case ShortCut.Storage.EGraveyard:
                        return (Side != My_Side) ? Grave : Egrave;
                    case ShortCut.Storage.Spawn:
                       return null;
                    default:
                        throw new Exception();
                }
            }
        }

        /// <summary>
        /// 获取指定阵营的英雄
        /// </summary>
        /// <param name="side">阵营</param>
        /// <returns></returns>
        public Hero GetHero_By_Side(int side)
        {
            // Any value other than this client's side, including out-of-range values, maps to the
            // enemy hero; the hand, deck and graveyard lookups below follow the same rule.
            return (side == this.side) ? Hero : Ehero;
        }

        /// <summary>
        /// 获取指定阵营的手牌
        /// </summary>
        /// <param name="side">阵营</param>
        /// <returns></returns>
        public Hand GetHand_By_Side(int side)
        {
            return (side == this.side) ? Hand : Ehand;
        }

        /// <summary>
        /// 获取指定阵营的牌库
        /// </summary>
        /// <param name="side">阵营</param>
        /// <returns></returns>
        public Deck GetDeck_By_Side(int side)
        {
            return (side == this.side) ? Deck : Edeck;
        }

        /// <summary>
        /// 获取指定阵营的墓地
        /// </summary>
        /// <param name="side">阵营</param>
        /// <returns></returns>
        public Graveyard GetGraveyard_By_Side(int side)
        {
            return (side == this.side) ? Grave : Egrave;
        }

        /// <summary>
        /// 从战场上移除指定随从
        /// </summary>
        /// <param name="p">随从</param>
        public void Remove_Piece(Piece p)
        {
            // The piece must still be on a tile, since p.Tile is dereferenced; the tile link, list
            // entry and storage are cleared before the remaining pieces are renumbered.
            p.Tile.Piece = null;
            p.Tile = null;
            all_piece.Remove(p);
            p.Storage = null;
            RedistributOrdre();
        }

        #region 查询链路接口
        public int Current_Number
        {
            get
            {
                // Counts pieces on the board of both sides.
                return all_piece.Count;
            }
        }

        #region GET中间组件
        /// <summary>
        /// 用来解决该场景动画播放不连续的情况
        /// </summary>
        public Performance Perfo
        {
            get
            {
                return perfo;
            }

            set
            {
                perfo = value;
            }
        }

        /// <summary>
        /// 用于返回通信组件
        /// </summary>
        public Gridnetwork Gn
        {
            get
            {
                return network;
            }

            set
            {
                network = value;
            }
        }

        public Custom_AudioSource Bgm
        {
            get
            {
                return bgm;
            }

            set
            {
                bgm = value;
            }
        }
        #endregion

        #region Get UIelement

        public PlayerUIElementManager Ui
        {
            get
            {
                return ui;
            }

            set
            {
                ui = value;
            }
        }
        public Hand Hand
        {
            get
            {
                return hand;
            }

            set
            {
                hand = value;
            }
        }
        public Hand Ehand
        {
            get
            {
                return ehand;
            }

            set
            {
                ehand = value;
            }
        }
        public Deck Deck
        {
            get
            {
                return deck;
            }

            set
            {
                deck = value;
            }
        }
        public Deck Edeck
        {
            get
            {
                return edeck;
            }

            set
            {
                edeck = value;
            }
        }
        public Hero Hero
        {
            get
            {
                return hero;
            }

            set
            {
                hero = value;
            }
        }
        public Hero Ehero
        {
            get
            {
                return ehero;
            }

            set
            {
                ehero = value;
            }
        }
        public Graveyard Grave
        {
            get
            {
                return grave;
            }

            set
            {
                grave = value;
            }
        }
        public Graveyard Egrave
        {
            get
            {
                return egrave;
            }

            set
            {
                egrave = value;
            }
        }

        public int Nbturn
        {
            get
            {
                return nbturn;
            }

            set
            {
                nbturn = value;
            }
        }
        public int Side
        {
            get
            {
                return side;
            }

            set
            {
                side = value;
            }
        }
        public int Current_acting_side
        {
            get
            {
                return current_acting_side;
            }

            set
            {
                current_acting_side = value;
            }
        }

        /// <summary>
        /// 读取游戏设置
        /// 内部数值不可修改，只有初始化的时候能修改
        /// </summary>
        public Game_Setting Game_setting
        {
            get
            {
                return game_setting;
            }

            // Only Startgame assigns the reference, but the object's fields stay writable and
            // StartTurn changes the crystal generation values.
            private set
            {
                game_setting = value;
            }
        }
        #endregion

        #region 外部接口：返回场景信息
        /// <summary>
        /// 获取某个阵营的水晶数量
        /// 增加该函数方便需要对方场地水晶数量的伙伴进行操作
        /// 详见Blood_Pray_Sacrifice
        /// </summary>
        /// <param name="side"></param>
        /// <returns></returns>
        public int Count_Mana(int side)
        {
            // Reads the current crystals from the shared mana bar: Cristalnb for this client,
            // Ecristalnb for any other side.
            return (side == this.side) ? ui.manabar.Cristalnb : ui.manabar.Ecristalnb;
        }

        public bool IsInGrid(IntPair pair)
        {
            // Returns false before Startgame sets the settings; the bounds come from the settings'
            // width and height, not from Tilelist.
            if (game_setting == null) return false;
            return pair.x < game_setting.width && pair.x >= 0 && pair.y < game_setting.height && pair.y >= 0;
        }
        #endregion
        #endregion

        /// <summary>
        /// 比较随从动作顺序
        /// </summary>
        public static int Compare_Action_Ordre(IntPair v1,IntPair v2)
        {
            // Looks up the pieces at both coordinates through Current, so an empty tile gives a
            // null piece.
            return Compare_Action_Ordre(Grid.Current[v1], Grid.Current[v2]);
        }
        public static int Compare_Action_Ordre(Piece p1,Piece p2)
        {
            // Returns -1 if either piece is missing, whichever argument it is.
            if (p1 == null || p2 == null)
            {
                return -1;
            }
            // Lower Ordre acts first, so sorting with this comparison orders pieces as
            // RedistributOrdre numbered them.
            if (p1.Ordre < p2.Ordre)
            {
                return -1;
            }
            else if (p1.Ordre > p2.Ordre)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        #region local action
        /// <summary>
        /// 通过服务器进行摸牌。
        /// 用这个思路，从服务器接受摸牌指令，判定胜负
        /// 服务器也能发起指令。
        /// </summary>
        /// <param name="side"></param>
        /// <returns></returns>
        public Card DrawaCard()
        {
            CustomPrint.Q.print("玩家" + side + " 抽了1张卡牌", CustomPrint.Q.PrintType.log);
            // Draws into this client's hand and refreshes the own deck and hand counters;
            // EnemyDrawaCard does the same for the enemy side.
            Card res = hand.Drawpiece();
            ui.tdecknb.text = deck.Current_Number.ToString();
            ui.thandnb.text = hand.Current_Number.ToString();
            return res;
        }
        public Card EnemyDrawaCard()
        {
            CustomPrint.Q.print("玩家" + (1 - side) + " 抽了1张卡牌", CustomPrint.Q.PrintType.log);
            Card res = ehand.Drawpiece();
            ui.tedecknb.text = edeck.Current_Number.ToString();
            ui.tehandnb.text = ehand.Current_Number.ToString();
            return res;
        }
        /// <summary>
        /// 将随从移动到指定位置
        /// </summary>
        /// <param name="p"></param>
        /// <param name="target"></param>
        public void MovePiece(KeyValuePair<List<Piece>,List<IntPair>> SuccessedMovingInfo, List<GridEvent_Piece_Move.MoveFailedInfo> failedMoveInfo)
        {
            List<Piece> clist = SuccessedMovingInfo.Key;
            List<IntPair> targetlist = SuccessedMovingInfo.Value;
            #region 位置移动
            // Every source tile is cleared before any target is filled, so pieces that swap or
            // move into a tile another mover just left are not overwritten. Both lists must be the
            // same length and paired by index.
            for (int i = 0; i < clist.Count; i++)
            {
                Tile ttile = Tilelist[clist[i].X,clist[i].Y];
                ttile.Piece = null;
            }
            for (int i = 0; i < clist.Count; i++)
            {
                Tile ttile = Tilelist[targetlist[i].x, targetlist[i].y];
                ttile.Piece = clist[i];
                clist[i].Coordinate = targetlist[i];
                clist[i].Tile = Tilelist[targetlist[i].x, targetlist[i].y];
            }
            #endregion
            #region 动画
            // Logical positions change at once and the visual movement is queued through
            // Performance.
            Performance.Adds(PMovePiece(clist,targetlist, failedMoveInfo));
            #endregion
        }

        IEnumerator PMovePiece(List<Piece> Pieces, List<IntPair> Targets, List<GridEvent_Piece_Move.MoveFailedInfo> failedMoveInfo)
        {
            Sequence seq = DOTween.Sequence();
            // The callbacks are appended with no interval, so all successful moves start together
            // and each piece is reparented to its target tile as it moves.
            for (int i = 0; i < Pieces.Count; i++)
            {
                Piece p = Pieces[i];
                IntPair pair = Targets[i];
                seq.AppendCallback(delegate
                {
                    Tile t = Tilelist[pair.x, pair.y];
                    p.transform.SetParent(t.transform);
                    p.transform.DOMove(t.transform.transform.position, 0.4f).SetEase(Ease.OutBack).Play();
                });
            }
            #region 移动失败的动画
            for (int i = 0; i < failedMoveInfo.Count; i++)
            {
                Piece p = failedMoveInfo[i].ThePiece;
                IntPair pair = failedMoveInfo[i].plannedPosition;
                seq.AppendCallback(delegate
                {
                    // A failed move nudges the piece part of the way toward the planned
                    // coordinates and back to its tile origin, while its scale pulses to 1.4 and
                    // back.
                    DOTween.Sequence().Append(p.transform.DOLocalMove((new Vector3(pair.x, pair.y) - p.transform.position) / 2, 0.2f).SetEase(Ease.Linear)).Append(p.transform.DOLocalMove(Vector3.zero, 0.4f).SetEase(Ease.Linear)).Join(DOTween.Sequence().Append(p.transform.DOScale(new Vector3(1.4f, 1.4f, 1), 0.2f).SetEase(Ease.OutCirc)).Append(p.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.InCirc))).Play();
                });

            }
            #endregion
            // Performing is cleared 0.7 seconds after the moves start, after the 0.4-second move
            // and the 0.6-second bump.
            seq.AppendInterval(0.7f).AppendCallback(delegate { Performance.Performing = false; }).Play();
            yield return null;
        }

        #region ORDER
        #endregion
        #endregion
        #endregion

        #region 数据相关

        #region SETTING
        /// <summary>
        /// Serializable so it can be set in the inspector. Field initializers give the Classic
        /// values; _M fields apply to this client and _E fields to the enemy.
        /// </summary>
        [Serializable]
        public class Game_Setting
        {
            /// <summary>
            /// 水晶板地图长度
            /// </summary>
            public int width = 7;
            /// <summary>
            /// 水晶板地图宽度
            /// </summary>
            public int height = 7;
            /// <summary>
            /// 我方某个回合开始阶段获取的水晶最大值
            /// </summary>
            public int Cristal_Initial_Max_M = 1;
            /// <summary>
            /// 敌方某个回合开始阶段获取的水晶最大值
            /// </summary>
            public int Cristal_Initial_Max_E = 1;
            /// <summary>
            /// 我方某个回合开始阶段获取水晶最大值的增长
            /// </summary>
            public int Cristal_Increase_Max_M = 1;
            /// <summary>
            /// 敌方某个回合开始阶段获取水晶最大值的增长
            /// </summary>
            public int Cristal_Increase_Max_E = 1;
            /// <summary>
            /// 我方游戏开始时水晶存量
            /// </summary>
            public int Cristal_Initial_Generation_M;
            /// <summary>
            /// 敌方游戏开始时水晶存量
            /// </summary>
            public int Cristal_Initial_Generation_E;
            /// <summary>
            /// 己方水晶存量
            /// </summary>
            public int Cristal_Current_Generation_M = 1;
            /// <summary>
            /// 敌方水晶存量
            /// </summary>
            public int Cristal_Current_Generation_E = 1;
            /// <summary>
            /// 我方水晶增加每回合的水晶量
            /// </summary>
            public int Cristal_Accelerate_Generation_M;
            /// <summary>
            /// 敌方水晶增加每回合的水晶量
            /// </summary>
            public int Cristal_Accelerate_Generation_E;
            /// <summary>
            /// 我方游戏开始是的抽卡数量
            /// </summary>
            public int Draw_Number_Initial_M = 3;
            /// <summary>
            /// 敌方游戏开始是的抽卡数量
            /// </summary>
            public int Draw_Number_Initial_E = 3;
            /// <summary>
            /// 我方每个回合抽卡数量
            /// </summary>
            public int Draw_Number_Each_Turn_M = 1;
            /// <summary>
            /// 敌方每个回合抽卡数量
            /// </summary>
            public int Draw_Number_Each_Turn_E = 1;
            /// <summary>
            /// 抽一张牌需要消耗的水晶量
            /// </summary>
            public int Draw_Card_Cost_M = 1;
            /// <summary>
            /// 敌方抽卡需要消耗的水晶量
            /// </summary>
            public int Draw_Card_Cost_E = 1;

            /// <summary>
            /// 是否开启游戏回合的秒数限制
            /// </summary>
            public bool Limited_Time;
            /// <summary>
            /// 每回合游戏用时
            /// </summary>
            public int SingleRoundTime = 60;
            /// <summary>
            /// 规则
            /// </summary>
            public Score_Rule Rule;

            /// <summary>
            /// Only Puzzle overrides defaults: the enemy gets no crystals and no cards, and this
            /// client starts with four cards. Every other rule keeps the initializer values.
            /// </summary>
            public Game_Setting(Score_Rule rule = Score_Rule.Classic)
            {
                Rule = rule;
                switch (rule)
                {
                    case Score_Rule.Puzzle:
                        Cristal_Current_Generation_M = 1;
                        Cristal_Current_Generation_E = 0;
                        Cristal_Accelerate_Generation_M = 0;
                        Cristal_Accelerate_Generation_E = 0;
                        Draw_Number_Initial_M = 4;
                        Draw_Number_Initial_E = 0;
                        Draw_Number_Each_Turn_M = 1;
                        Draw_Number_Each_Turn_E = 0;
                        Draw_Card_Cost_M = 1;
                        Draw_Card_Cost_E = 1;
                        break;
                    default:
                        break;
                }
            }

            public override string ToString()
            {
                // Pairs each setting as own value then enemy value; width, height, Limited_Time
                // and SingleRoundTime are not included.
                return "游戏模式:" + Rule + "\n"
                    + "游戏开始时的水晶最大值:" + Cristal_Initial_Max_M + " " + Cristal_Initial_Max_E + "\n"
                    + "游戏开始后，每回合水晶最大值的递增量:" + Cristal_Increase_Max_M +" " + Cristal_Increase_Max_E +"\n"
                    + "游戏开始时的初始水晶量:" + Cristal_Initial_Generation_M + " " + Cristal_Initial_Generation_E + "\n"
                    + "当前水晶回复量:" + Cristal_Current_Generation_M + " " + Cristal_Current_Generation_E + "\n"
                    + "水晶递增速度:" + Cristal_Accelerate_Generation_M + " " + Cristal_Accelerate_Generation_E + "\n"
                    + "初始抽卡数量:" + Draw_Number_Initial_M + " " + Draw_Number_Initial_E + "\n"
                    + "每回合抽卡数量:" + Draw_Number_Each_Turn_M + " " + Draw_Number_Each_Turn_E + "\n"
                    + "手动抽卡需要的水晶数量:" + Draw_Card_Cost_M + " " + Draw_Card_Cost_E + "\n";
            }
        }
        #endregion

        #region Judgement For GridEvent
        /// <summary>
        /// A serializable condition that compares one board count with a fixed Value using a chosen
        /// comparator, for grid events to test.
        /// </summary>
        [Serializable]
        public class Grid_Judgement
        {
            /// <summary>
            /// Gives the display label for each count target; unknown values fall back to a colon.
            /// </summary>
            public static Multiple_Language_String Str(Countable_Target s)
            {
                switch (s)
                {
                    case Countable_Target.Hand:
                        return new Multiple_Language_String("我方手牌数量", "hand", string.Empty, string.Empty);
                    case Countable_Target.Deck:
                        return new Multiple_Language_String("我方牌库数量", "hand", string.Empty, string.Empty);
                    case Countable_Target.Graveyard:
                        return new Multiple_Language_String("我方墓地数量", "hand", string.Empty, string.Empty);
                    case Countable_Target.EHand:
                        return new Multiple_Language_String("敌方手牌数量", "hand", string.Empty, string.Empty);
                    case Countable_Target.EDeck:
                        return new Multiple_Language_String("敌方牌库数量", "hand", string.Empty, string.Empty);
                    case Countable_Target.EGraveyard:
                        return new Multiple_Language_String("敌方墓地数量", "hand", string.Empty, string.Empty);
                    case Countable_Target.Ally:
                        return new Multiple_Language_String("友军数量", "hand", string.Empty, string.Empty);
                    case Countable_Target.Enemy:
                        return new Multiple_Language_String("敌军数量", "hand", string.Empty, string.Empty);
                    case Countable_Target.Piece:
                        return new Multiple_Language_String("随从数量", "hand", string.Empty, string.Empty);
                    default:
                        return new Multiple_Language_String("：", "hand", string.Empty, string.Empty);
                }
            }
            public Countable_Target countable_Target;
            public ShortCut.Comparator Compar;
            public int Value;

            /// <summary>
            /// 规则的比对最终决定于随触方所在的客观比对
            /// </summary>
            /// <param name="myside">随触方的客观阵营</param>
            /// <returns></returns>
            public bool Match(int myside)
            {
                // Reads the count relative to myside through Grid.Current and passes it, with
                // Value, to the comparator function. Example: Ally with myside 0 compares the
                // number of side-0 pieces with Value.
                return ShortCut.Ope_Short.GetFunc(Compar)(Grid.Current[countable_Target, myside], Value);
            }

            public override string ToString()
            {
                // Label, comparator text and value are joined with no separators.
                string res = string.Empty;
                res += Str(countable_Target).Value;
                res += ShortCut.Ope_Short.Str(Compar).Value;
                res += Value.ToString();
                return res;
            }
            #region ENUM
            /// <summary>
            /// Targets prefixed with E refer to the side opposite the one passed as My_Side.
            /// </summary>
            public enum Countable_Target { Hand, Deck, Graveyard, EHand, EDeck, EGraveyard, Ally, Enemy, Piece }
            #endregion
        }
        #endregion

        /// <summary>
        /// Puzzle changes the Game_Setting defaults and Boss stops own pieces dealing rule damage
        /// in HeroDamagePhase.
        /// </summary>
        public enum Score_Rule { Classic,Puzzle,Quatity,Highest,Boss}
        #endregion

        #region 调试相关
        /// <summary>
        /// ContextMenu makes this available from the component's inspector menu; it throws
        /// Game_Over like any FinishGame call.
        /// </summary>
        [ContextMenu("Test Win")]
        public void Testwin()
        {
            FinishGame(true);
        }

        [ContextMenu("Test Loss")]
        public void Testlost()
        {
            FinishGame(false);
        }

        /// <summary>
        /// Sets the global debug flag and instantiates GridCheater only when no GridDebuger exists
        /// in the scene.
        /// </summary>
        void StartDebugMode()
        {
            GlobalConstants.debug = true;
            if (!FindObjectOfType<GridDebuger>())
            {
                Instantiate(GlobalConstants.GridCheater);
            }
        }

        void Update()
        {
            // F7 and F8 call FinishGame in debug builds only, which throws Game_Over out of Update.
            if (!UnityEngine.Debug.isDebugBuild)
            {
                return;
            }
            // Each key is checked separately, so in one frame F7 runs first, and its throw ends
            // the frame's Update before F8 or F4 is checked.
            if(Input.GetKeyDown(KeyCode.F7))
            {
                Testwin();
            }
            if (Input.GetKeyDown(KeyCode.F8))
            {
                Testlost();
            }
            // F4 enables debug mode; repeated presses skip instantiation once a GridDebuger is
            // present.
            if(Input.GetKeyDown(KeyCode.F4))
            {
                StartDebugMode();
            }
        }

        #endregion
    }
}
