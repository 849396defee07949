/*
 * Holds one board unit as a Unity card component: its attack, health, play order, board position,
 * attached abilities and attack range. Create_Piece instantiates a prefab or clones a piece and
 * then calls Init, which seeds current stats from the original values, hooks the stat-change
 * events to queued text-refresh coroutines, builds the coloured frame and registers every ability.
 * Act queues a grid event chosen by the current game phase, and Focus, BattleAction and Recover
 * take those event types and run the matching abilities. Targeting builds lines of coordinates,
 * trims them to the 7x7 board, filters them by occupant, side and health, and then lets abilities
 * edit the result. Damage, healing and death change health and queue further events on
 * GridEventManager.instance. Visual feedback goes through Performance.Adds.
 */
using CustomPrint;
using Dordaria;
using Dordaria._GridEvent;
using Dordaria._Selector;
using Dordaria.Animation.CardAnimation;
using Dordaria.Animation.UIAnimation;
using Dordaria.Core._Ability;
using Dordaria.Core._Tile;
using Dordaria.Other;
using Dordaria.Other.Multiple_Language_Support;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace Dordaria.Core {
    /// <summary>
    /// The two required components are what the lazy Abilitylist and Piece_Animator getters fetch
    /// with GetComponent. SourceName fulfils IDamageSource, so the piece can be named as the source
    /// of damage it deals.
    /// </summary>
    [RequireComponent(typeof(Piece_AnimationList))] [RequireComponent(typeof(Abilitylist))] public class Piece : Card, IDamageSource, IGridEventSource {
        /// <summary>
        /// Builds the asset paths for the icon and full image, and is written into every error
        /// report this class logs.
        /// </summary>
        [SerializeField] [Tooltip("预设名（需要保证唯一性）")] private string piece_name;//预设名字
        [SerializeField] [Range(0,10,order=1)] [Tooltip("初始攻击力")] [Header("Piece字段")] private int original_attack;//初始攻击力
        /// <summary>
        /// Written only through Current_Attack so that Current_Attack_Listener fires. Init seeds it
        /// from original_attack.
        /// </summary>
        private int current_attack;//当前攻击力
        [SerializeField] [Range(0,10,order=1)] [Tooltip("初始生命值")] private int original_hp;//初始生命上限
        /// <summary>
        /// Changed only through Current_HP, which fires Current_HP_Listener. A value of 0 or less
        /// counts as dead for target selection and for the death checks.
        /// </summary>
        private int current_hp;
        /// <summary>
        /// Has no change event, so raising or lowering it does not by itself queue any frame-text
        /// update.
        /// </summary>
        private int current_max_hp;
        /// <summary>
        /// Damage_type hands out a copy of this list, so callers cannot change it through the
        /// getter.
        /// </summary>
        [SerializeField] [Tooltip("伤害类型")]private List<DamageType> damage_type = new List<DamageType>();//伤害类型
        [SerializeField] [Tooltip("攻击类型（已无效）")] private Attacktypes attack_type;
        private Sprite icon;
        private Sprite full_Img;
        /// <summary>
        /// Starts at -1, as does y, until a position is assigned through X, Y or Coordinate. Every
        /// range calculation is offset from these two values.
        /// </summary>
        private int x = -1;//当前格子X坐标
        private int y = -1;//当前格子Y坐标
        /// <summary>
        /// Serialized but hidden from the inspector. It is read and written only through
        /// Attack_Range_Json.
        /// </summary>
        [SerializeField] [HideInInspector] private string __attack_Range_Json = string.Empty;
        /// <summary>
        /// Holds the lines of offsets that the instance Calculateattackrange adds to the piece's
        /// position. Attack_Range creates one lazily when this is null.
        /// </summary>
        [SerializeField] [HideInInspector] private AttackRange attack_Range;
        /// <summary>
        /// -1 means no order has been assigned. The frame shows it as "N" in SetColor and
        /// PUpdateOrder.
        /// </summary>
        private int ordre = -1;//随从的出牌顺序
        private bool acted;//记录随从是否行动过了,战斗行动和聚焦行动这两个回合动作互斥
        /// <summary>
        /// Set through Attacked, so AttackedListener fires only when the value actually changes.
        /// TryAttack's callback sets it when an attack event reports success.
        /// </summary>
        private bool attacked;//记录随从在本回合是否发生过攻击
        private Abilitylist abilitylist;//保存随从身上的技能
        private Rand rand;
        private Performance perfo;
        /// <summary>
        /// Stays false until every step of Init finishes, so a call that throws is logged and a
        /// later call starts Init over.
        /// </summary>
        private bool inited;//记录随从是否被初始化了
        /// <summary>
        /// This field and the three that follow point at text elements inside the current frame
        /// child. SetColor replaces all four whenever it rebuilds the frame.
        /// </summary>
        [SerializeField] [HideInInspector] private TextMeshProUGUI tattack;
        [SerializeField] [HideInInspector] private TextMeshProUGUI thp;
        [SerializeField] [HideInInspector] private TextMeshProUGUI tcost;
        [SerializeField] [HideInInspector] private TextMeshProUGUI tordre;
        /// <summary>
        /// Lets InitFrame pick the colour only once. Later colour changes go through SetColor or
        /// PChangeSide directly.
        /// </summary>
        private bool frameInited;//记录随从卡框是否被初始化
        private Tile tile;
        private Multiple_Language_Description Piece_Description;
        private Piece_AnimationList animator;
        /// <summary>
        /// A list of lines, where each inner list holds board coordinates. For area types each line
        /// is a single cell; for through types each line is one direction, ordered outward from the
        /// piece. The implicit conversions flatten the lines into coordinates, pieces or tiles.
        /// </summary>
        public class Selected_Attack_Target : List<List<IntPair>> {
            /// <summary>
            /// Lets the static conversion operators and the overloads below reach the underlying
            /// list by name.
            /// </summary>
            List<List<IntPair>> list => this;
            /// <summary>
            /// Concatenates the lines in order and keeps duplicates. For example,
            /// [[(1,1)],[(2,1),(3,1)]] becomes [(1,1),(2,1),(3,1)].
            /// </summary>
            public static implicit operator List<IntPair>(Selected_Attack_Target v) {
                List<IntPair> temp = new List<IntPair>();
                for( int i = 0; i < v.list.Count; i++ ) {
                    for( int j = 0; j < v.list[i].Count; j++ ) {
                        temp.Add(v.list[i][j]);
                    }
                }
                return temp;
            }
            /// <summary>
            /// Looks up each coordinate on Grid.Current and skips empty cells. A piece that appears
            /// in two lines is added twice, which weights random picks made from the result.
            /// </summary>
            public static implicit operator List<Piece>(Selected_Attack_Target v) {
                List<Piece> valid = new List<Piece>();
                for( int i = 0; i < v.list.Count; i++ ) {
                    for( int j = 0; j < v.list[i].Count; j++ ) {
                        if( Grid.Current[v.list[i][j]] != null )
                            valid.Add(Grid.Current[v.list[i][j]]);
                    }
                }
                return valid;
            }
            /// <summary>
            /// Unlike the piece conversion, this keeps every coordinate, so the result has exactly
            /// one tile per stored cell.
            /// </summary>
            public static implicit operator List<Tile>(Selected_Attack_Target v) {
                List<Tile> valid = new List<Tile>();
                for( int i = 0; i < v.list.Count; i++ ) {
                    for( int j = 0; j < v.list[i].Count; j++ ) {
                        valid.Add(Grid.Current.GetTile(v.list[i][j]));
                    }
                }
                return valid;
            }
            /// <summary>
            /// Maps each coordinate to the piece standing there and hands the test to the
            /// coordinate overload. The predicate receives null for empty cells.
            /// </summary>
            public void RemoveAll(Predicate<Piece> predicate) {
                RemoveAll(pair => predicate(Grid.Current[pair]));
            }
            /// <summary>
            /// Removes matching cells from every line and then drops any line left empty. As a
            /// result, Count keeps meaning the number of non-empty lines, which is what the callers
            /// test against zero.
            /// </summary>
            public void RemoveAll(Predicate<IntPair> predicate) {
                for( int i = 0; i < list.Count; i++ ) {
                    list[i].RemoveAll(pair => predicate(pair));
                }
                list.RemoveAll(x => x.Count == 0);
            }
        }
        #region 生成随从
        /// <summary>
        /// 生成Piece
        /// </summary>
        public static Piece Create_Piece(string piece_name, int side, Transform parent = null, IPieceSource source = null) {
            // Convenience overload that places the new piece at the parent's origin with unit
            // scale.
            return Create_Piece(piece_name, side, parent, source, Vector3.zero, Vector3.one);
        }
        /// <summary>
        /// 生成Piece
        /// </summary>
        /// <param name="local_position">抽牌时的速度，出牌时的位置</param>
        /// <param name="local_scal">抽牌时的缩放，出牌时的缩放</param>
        public static Piece Create_Piece(string piece_name,int side,Transform parent,IPieceSource create_by,Vector3 local_position,Vector3 local_scal) {
            // Loads the prefab by name from the piece_prefab bundle and instantiates it under the
            // parent.
            AssetBundleLoader a = AssetBundleLoader.Current;
            Piece p = GameObject.Instantiate(a.LoadAsset<Piece>("piece_prefab",piece_name,true),parent);
            // Side must be set before Init, because InitFrame compares Side with Grid.Current.Side
            // to choose the red or blue frame.
            p.Side = side;
            p.CreateBy = create_by;
            p.Init();
            // Position and scale are applied after Init, so the frame built during Init is placed
            // along with the piece.
            p.transform.localPosition = local_position;
            p.transform.localScale = local_scal;
            return p;
        }
        /// <summary>
        /// Clones an existing piece. Passing side -1 keeps the origin's side. Private,
        /// non-serialized fields such as inited are not copied by Instantiate, so the clone runs
        /// its own full Init.
        /// </summary>
        public static Piece Create_Piece(Piece origin,int side = -1) {
            Piece p = GameObject.Instantiate(origin);//生成新的克隆体，防止影响到原件
            p.Side = side == -1 ? origin.Side : side;
            //因为新生成的克隆体无法影响到原件，所以此时生成新克隆体时的克隆体仍是处在Init之前。
            List<Transform> need_to_delete = new List<Transform>();
            // Collects every child that carries no Ability before Init runs. Because of this, the
            // new frame that Init creates is not in the list and survives the cleanup below.
            foreach( Transform t in p.transform ) {
                if( t.GetComponent<Ability>() == null ) {
                    need_to_delete.Add(t);
                }
            }
            p.Init();
            // A prefab asset's scene has no name, so only a clone of a live piece carries over its
            // current attack and health. A clone of a prefab keeps the original values that Init
            // just set.
            if( origin.gameObject.scene.name != null ) {
                p.Current_Attack = origin.Current_Attack;
                p.Current_HP = origin.Current_HP;
                p.Current_Max_Hp = origin.Current_Max_Hp;
            }
            foreach( Transform t in need_to_delete ) {
                // Detaching first takes the child out of the hierarchy right away, because Destroy
                // only takes effect later in the frame. Until then a lookup by name could still
                // find the stale child.
                t.SetParent(null);
                Destroy(t.gameObject);
            }
            return p;
        }

        #endregion
        #region Init随从的初始化，附加技能，动态设置属性
        /// <summary>
        /// Safe to call repeatedly, which many methods below rely on by calling it first. The base
        /// stats are written before the listeners are attached, so the initial values queue no text
        /// updates.
        /// </summary>
        public override void Init() {
            try {
                if( inited ) return;//防止对一个对象的init生成两次
                Current_Attack = original_attack;//初始化攻击力
                int temp = original_hp;
                Current_Max_Hp = temp;//初始化最大生命值
                Current_HP = temp;//初始化现有生命值
                // The listeners are attached only when a battle grid exists. Without one, stat
                // changes update no frame text; only SetColor writes the values.
                if( Grid.Current != null ) {
                    // Each stat change queues a coroutine on Performance instead of writing the
                    // text immediately, so the number shown updates in order with the queued
                    // animations.
                    Current_HP_Listener += (old,v) => { Performance.Adds(PUpdateHP(v)); };
                    Cost_Listener += (old,v) => { Performance.Adds(PUpdateCost(v)); };
                    Ordre_Listener += (old,v) => { Performance.Adds(PUpdateOrder(v)); };
                    Current_Attack_Listener += (old,v) => { Performance.Adds(PUpdateAtt(v)); };
                }
                Abilitylist.Init();//初始化技能列表
                InitFrame();
                // The icon loads asynchronously. A null result leaves the Image's existing sprite
                // in place.
                Icon(spr => {
                    if( spr != null )
                        GetComponent<Image>().sprite = spr;
                });
                Piece_Animator.Init();//初始化动画列表
                RegisterListener();//注册监听器
                inited = true;
            } catch( Exception e ) {
                Q.print("######初始化随从时发生了错误######", Q.PrintType.Error);
                try {
                    string text = string.Empty;
                    text += "随从名:" + piece_name + "\n";
                    text += "X:" + x + " Y:" + y + "\n";
                    Q.print(text, Q.PrintType.Error);
                } catch {
                    Q.print("获取错误信息失败", Q.PrintType.Error);
                }
                Q.print(e, Q.PrintType.Error);
            }
        }
        /// <summary>
        /// Chooses blue when there is no grid or the piece belongs to the grid's own side, and red
        /// otherwise. SetColor then rebuilds the frame and its four text fields.
        /// </summary>
        public void InitFrame() {
            try {
                if( frameInited ) return;
                //设置颜色
                if( Grid.Current == null ) SetColor(SideColor.blue);
                else {
                    SetColor(Grid.Current.Side == Side ? SideColor.blue : SideColor.red);
                }
                frameInited = true;
            } catch( Exception e ) {
                Q.print("######初始化随从卡框时出现了错误######", Q.PrintType.Error);
                try {
                    string text = string.Empty;
                    text += "随从名:" + piece_name + "\n";
                    text += "X:" + x + " Y:" + y + "\n";
                    Q.print(text, Q.PrintType.Error);
                } catch {
                    Q.print("获取错误信息失败", Q.PrintType.Error);
                }
                Q.print(e, Q.PrintType.Error);
            }
        }
        #endregion

        #region ShowAttackRange 显示随从的攻击范围
        /// <summary>
        /// Clears any earlier highlight first. It then highlights every on-board tile of the
        /// piece's own range, whether or not a piece stands there.
        /// </summary>
        public void ShowAttackRange() {
            HideAttackRange();
            List<ISelectableGridObject> targets = new List<ISelectableGridObject>();
            foreach( var v in Calculateattackrange() ) {
                foreach( var v2 in v ) {
                    targets.Add(Grid.Current.Tilelist[v2.x,v2.y]);
                }
            }
            Grid.Current.ShowAttackTarget(targets);
        }
        #endregion
        #region HideAttackRange 隐藏随从的攻击范围
        public void HideAttackRange() {
            Grid.Current.HideAttackTarget();
        }
        #endregion
        #region IsInRangeOf 判断随从是否能被另外一个随从攻击到
        /// <summary>
        /// 判断某个随从是否在自己的攻击范围内
        /// </summary>
        public bool IsInMyRange(Piece p) {
            IntPair tp = new IntPair(p.X,p.Y);
            var range = Calculateattackrange();
            foreach( var v in range ) {
                foreach( var v2 in v ) {
                    if( v2 == tp ) return true;
                }
            }
            return false;
        }
        /// <summary>
        /// p随从选择某种攻击范围时，能不能打到我。<br/>
        /// 可以用在判断选择了某个随从需不需要嘲讽的情境下
        /// </summary>
        public bool IsInRangeOf(Piece p, Attacktypes attacktype = Attacktypes.square) {
            var targets = p.SelectPiece(attacktype, true);
            foreach( var v in targets ) {
                foreach( var v2 in v ) {
                    if( v2 == new IntPair(x,y) )
                        return true;
                }
            }
            return false;
        }

        #endregion
        #region Act 进入战斗或者聚焦阶段
        public void Act() {
            // Marked before the phase is checked, so a phase other than Start, Battle or End still
            // counts as acted even though no event is queued.
            acted = true;
            switch( GridEventManager.instance.Phase ) {
                case GridEventManager.GamePhase.Start: {
                    GridEventManager.instance.EnQueueEvent(new GridEvent_Focus() { ThePiece = this });
                    break;
                }
                case GridEventManager.GamePhase.Battle: {
                    GridEventManager.instance.EnQueueEvent(new GridEvent_Piece_Battle_Action() { ThePiece = this });
                    break;
                }
                case GridEventManager.GamePhase.End: {
                    GridEventManager.instance.EnQueueEvent(new GridEvent_Recover() { ThePiece = this });
                    break;
                }
            }
        }
        #endregion
        #region BattleCry 战吼
        /// <summary>
        /// Iterates a snapshot of the abilities so that abilities added or removed while one is
        /// running do not disturb the loop. Each matching ability runs immediately through Excute
        /// with the triggering event as its parameter. An exception stops the remaining abilities
        /// and is logged.
        /// </summary>
        public void BattleCry(GridEvent e) {
            try {
                foreach( var v in Abilitylist.Ab.ToArray() ) {
                    if( v.IsBattleCry ) {
                        new GridEvent_Apply_Ability() { TheAbility = v, Parameter_event = e }.Excute();
                    }
                }
            } catch( Exception e1 ) {
                Q.print("######发动战吼出现了错误######", Q.PrintType.Error);
                try {
                    string text = string.Empty;
                    text += "随从名:" + piece_name + "\n";
                    text += "X:" + x + " Y:" + y + "\n";
                    Q.print(text, Q.PrintType.Error);
                } catch {
                    Q.print("获取错误信息失败", Q.PrintType.Error);
                }
                Q.print(e1, Q.PrintType.Error);
            }
        }
        #endregion
        #region LastWord 亡语
        /// <summary>
        /// Same pattern as BattleCry, selecting abilities flagged IsLastWord. The event passed in
        /// is forwarded to each ability.
        /// </summary>
        public void LastWord(GridEvent e) {
            try {
                foreach( var v in Abilitylist.Ab.ToArray() ) {
                    if( v.IsLastWord ) {
                        new GridEvent_Apply_Ability() { TheAbility = v, Parameter_event = e }.Excute();
                    }
                }
            } catch( Exception e1 ) {
                Q.print("######发动亡语出现了错误######", Q.PrintType.Error);
                try {
                    string text = string.Empty;
                    text += "随从名:" + piece_name + "\n";
                    text += "X:" + x + " Y:" + y + "\n";
                    Q.print(text, Q.PrintType.Error);
                } catch {
                    Q.print("获取错误信息失败", Q.PrintType.Error);
                }
                Q.print(e1, Q.PrintType.Error);
            }
        }
        #endregion
        #region 战斗阶段的行动
        /// <summary>
        /// Picks targets in the piece's own range. A Confused piece considers any living piece with
        /// abilities applied, a Lurking piece considers its living allies, and any other piece
        /// considers enemies with abilities applied. It then attacks one of them at random.
        /// </summary>
        public void BattleAction(GridEvent_Piece_Battle_Action ev) {
            try {
                Q.print(Name_Depend_On_Language + "(" + x + ", " + y + ") 进入战斗阶段");
                Init();
                // A piece with 0 or negative attack skips its battle action entirely, so no attack
                // event is queued.
                if( Current_Attack <= 0 ) {
                    Q.print(piece_name + "(" + x + ", " + y + ") 没有攻击力，结束战斗阶段");
                    return;
                }
                Selected_Attack_Target targetlist;
                if( Abilitylist.Exist<Confused>() ) {
                    targetlist = SelectPiece(ignoringAbility: false, UseMyRange: true);
                } else if( Abilitylist.Exist<Lurking>() ) {
                    targetlist = SelectAllys(UseMyRange: true);
                } else {
                    targetlist = SelectEnemys(ignoringAbility: false, UseMyRange: true);
                }
                // Count here is the number of non-empty lines, which is zero exactly when no
                // candidate remains.
                if( targetlist.Count == 0 ) return;//没目标则不进行攻击
                List<Piece> targets = targetlist;
                // The flattened list may hold one piece more than once. For example, with three
                // entries and Next() returning 7, index 7 % 3 = 1 is chosen.
                TryAttack(targets[Rand.Current.Next() % targets.Count]);
                return;
            } catch( Exception e ) {
                Q.print("######战斗行动出现了错误######", Q.PrintType.Error);
                try {
                    string text = string.Empty;
                    text += "随从名:" + piece_name + "\n";
                    text += "X:" + x + " Y:" + y + "\n";
                    Q.print(text, Q.PrintType.Error);
                } catch {
                    Q.print("获取错误信息失败", Q.PrintType.Error);
                }
                Q.print(e, Q.PrintType.Error);
            }
        }
        #endregion
        #region 聚焦阶段的行动
        /// <summary>
        /// Runs every turn-start ability against the focus event, using a snapshot of the ability
        /// list as BattleCry does.
        /// </summary>
        public void Focus(GridEvent_Focus ev) {
            try {
                foreach( var v in Abilitylist.Ab.ToArray() ) {
                    if( v.IsTurnStartAbility ) {
                        new GridEvent_Apply_Ability() { TheAbility = v, Parameter_event = ev }.Excute();
                    }
                }
            } catch( Exception e ) {
                Q.print("######发动回合开始技能出现了错误######", Q.PrintType.Error);
                try {
                    string text = string.Empty;
                    text += "随从名:" + piece_name + "\n";
                    text += "X:" + x + " Y:" + y + "\n";
                    Q.print(text, Q.PrintType.Error);
                } catch {
                    Q.print("获取错误信息失败", Q.PrintType.Error);
                }
                Q.print(e, Q.PrintType.Error);
            }
        }

        #endregion
        /// <summary>
        /// 此功能只在BattleCry中使用
        /// </summary>
        /// <param name="target"></param>
        public virtual void ShowAimingArea(ISelectableGridObject target) {
            HideAimingArea();
            Grid tgrid = Grid.Current;
            List<ISelectableGridObject> temp = new List<ISelectableGridObject>();
            temp.Add(target);
            tgrid.ShowAttackTarget(temp);
        }
        /// <summary>
        /// 此功能只在BattleCry中使用
        /// </summary>
        public virtual void HideAimingArea() {
            Grid.Current.HideAttackTarget();
        }
        #region 回合结束阶段的行动
        /// <summary>
        /// The turn-end abilities run before RemoveTmp. If any ability throws, RemoveTmp is skipped
        /// for this call.
        /// </summary>
        public void Recover(GridEvent_Recover ev) {
            try {
                foreach( var v in Abilitylist.Ab.ToArray() ) {
                    if( v.IsTurnEndAbility ) {
                        new GridEvent_Apply_Ability() { TheAbility = v, Parameter_event = ev }.Excute();
                    }
                }
                Abilitylist.RemoveTmp();
            } catch( Exception e ) {
                Q.print("######发动回合结束技能出现了错误######", Q.PrintType.Error);
                try {
                    string text = string.Empty;
                    text += "随从名:" + piece_name + "\n";
                    text += "X:" + x + " Y:" + y + "\n";
                    Q.print(text, Q.PrintType.Error);
                } catch {
                    Q.print("获取错误信息失败", Q.PrintType.Error);
                }
                Q.print(e, Q.PrintType.Error);
            }
        }
        #endregion
        #region 查找当前出牌者能选择且需要经过选择的格子（随从，空地）
        /// <summary>
        /// Builds one judgement per cell of a 7x7 board. Each tile and then each of this piece's
        /// abilities may add refusal reasons and reasons to ignore to the matrix.
        /// </summary>
        public override List<ISelectableGridObject> Get_Available_Target() {
            List<ISelectableGridObject> target_list = new List<ISelectableGridObject>();

            AvailableTargetJugement[,] mat = new AvailableTargetJugement[7,7];
            for( int i = 0; i < mat.GetLength(0); i++ )
                for( int j = 0; j < mat.GetLength(1); j++ )
                    mat[i,j] = new AvailableTargetJugement();
            for( int i = 0; i < mat.GetLength(0); i++ )
                for( int j = 0; j < mat.GetLength(1); j++ )
                    Grid.Current.Tilelist[i,j].JugeAvailable(mat);//1.地形判断
            foreach( Ability i in Abilitylist.Ab )
                i.JugeAvailable(mat);//2.技能判断

            for( int i = 0; i < mat.GetLength(0); i++ ) {
                for( int j = 0; j < mat.GetLength(1); j++ ) {
                    // A cell is offered when every refusal reason it holds also appears in its
                    // ignore list. For example, refusals {A,B} with ignores {A} exclude the cell,
                    // ignores {A,B} include it, and a cell with no refusals is included.
                    if( !mat[i,j].refuse_raison.Exists(reason => !mat[i,j].ignore_refuse_raison.Contains(reason)) ) {
                        target_list.Add(Grid.Current.Tilelist[i,j]);//添加非空
                    }
                }
            }
            return target_list;
        }
        #endregion
        #region 打出卡牌（包括进入池中）时战吼选择的结果
        /// <summary>
        /// The first ability that requires a target decides the result, and null means none does.
        /// It reads the abilitylist field, so it relies on the Abilitylist getter having run, which
        /// Init does.
        /// </summary>
        public List<ISelectableGridObject> GetBattleCryTarget(Tile tile) {
            foreach( var v in abilitylist.Ab ) {
                if( v.Require_Battle_Cry_Target ) {
                    return v.GetBattleCryTarget(tile.Coordinate);
                }
            }
            return null;
        }
        #endregion
        #region 计算攻击范围
        /// <summary>
        /// 按照随从自身的攻击范围计算，去掉棋盘外的格子
        /// </summary>
        public Selected_Attack_Target Calculateattackrange() {
            try {
                Selected_Attack_Target targetlist = new Selected_Attack_Target();
                for( int i = 0; i < attack_Range.AttackRangeL.Count; i++ ) {
                    targetlist.Add(new List<IntPair>());
                    for( int j = 0; j < attack_Range.AttackRangeL[i].Count; j++ ) {
                        IntPair offset = attack_Range.AttackRangeL[i][j];
                        targetlist[i].Add(new IntPair(X + offset.x,Y + offset.y));
                    }
                }
                //去掉棋盘外的格子
                for( int i = targetlist.Count - 1; i >= 0; i-- ) {
                    for( int j = targetlist[i].Count - 1; j >= 0; j-- ) {
                        IntPair pair = targetlist[i][j];
                        // The board spans 0 to 6 on both axes.
                        if( pair.x < 0 || pair.x > 6 || pair.y < 0 || pair.y > 6 ) {
                            targetlist[i].Remove(targetlist[i][j]);
                        }
                    }
                    if( targetlist[i].Count == 0 ) targetlist.Remove(targetlist[i]);
                }
                return targetlist;
            } catch( Exception e ) {
                Q.print("######计算攻击范围时出现了错误######", Q.PrintType.Error);
                try {
                    string text = string.Empty;
                    text += "随从名:" + piece_name + "\n";
                    text += "X:" + x + " Y:" + y + "\n";
                    Q.print(text, Q.PrintType.Error);
                } catch {
                    Q.print("获取错误信息失败", Q.PrintType.Error);
                }
                Q.print(e, Q.PrintType.Error);
                return new Selected_Attack_Target();
            }
        }
        /// <summary>
        /// 按照攻击类型计算以(X,Y)为中心的攻击范围，去掉棋盘外的格子
        /// </summary>
        public static Selected_Attack_Target Calculateattackrange(Attacktypes attacktype, int X, int Y) {
            try {
                Selected_Attack_Target targetlist = new Selected_Attack_Target();
                switch( attacktype ) {
                    case Attacktypes.square: {
                        // Covers the eight neighbours, each as its own line. At corner (0,0), five
                        // of them fall off the board, leaving three lines.
                        for( int dy = -1; dy <= 1; dy++ )
                            for( int dx = -1; dx <= 1; dx++ )
                                if( dx != 0 || dy != 0 )
                                    targetlist.Add(new List<IntPair>() { new IntPair(X + dx,Y + dy) });
                        break;
                    }
                    case Attacktypes.range2: {
                        // A 5x5 square minus the inner 3x3, which gives 16 cells.
                        for( int dx = -2; dx <= 2; dx++ )
                            for( int dy = -2; dy <= 2; dy++ )
                                if( Mathf.Abs(dx) > 1 || Mathf.Abs(dy) > 1 )
                                    targetlist.Add(new List<IntPair>() { new IntPair(X + dx,Y + dy) });
                        break;
                    }
                    case Attacktypes.range23: {
                        // A 7x7 square minus the inner 3x3, which gives 40 cells.
                        for( int dx = -3; dx <= 3; dx++ )
                            for( int dy = -3; dy <= 3; dy++ )
                                if( Mathf.Abs(dx) > 1 || Mathf.Abs(dy) > 1 )
                                    targetlist.Add(new List<IntPair>() { new IntPair(X + dx,Y + dy) });
                        break;
                    }
                    case Attacktypes.through2:
                    case Attacktypes.throughinf: {
                        // throughinf uses length 6, which is enough to cross the 7-wide board from
                        // any cell.
                        int length = attacktype == Attacktypes.through2 ? 2 : 6;
                        List<IntPair> left = new List<IntPair>();
                        List<IntPair> right = new List<IntPair>();
                        List<IntPair> down = new List<IntPair>();
                        List<IntPair> up = new List<IntPair>();
                        // Each direction line is ordered from nearest to farthest. TryAttack hits
                        // every piece left in the line that contains its target.
                        for( int i = 1; i <= length; i++ ) {
                            left.Add(new IntPair(X - i,Y));
                            right.Add(new IntPair(X + i,Y));
                            down.Add(new IntPair(X,Y - i));
                            up.Add(new IntPair(X,Y + i));
                        }
                        targetlist.Add(left);
                        targetlist.Add(right);
                        targetlist.Add(down);
                        targetlist.Add(up);
                        break;
                    }
                    case Attacktypes.wholemap: {
                        // Uses the game setting's width and height, and the result is then trimmed
                        // to the 0 to 6 board like every other type.
                        for( int i = 0; i < Grid.Current.Game_setting.width; i++ )
                            for( int j = 0; j < Grid.Current.Game_setting.height; j++ )
                                if( i != X || j != Y )
                                    targetlist.Add(new List<IntPair>() { new IntPair(i,j) });
                        break;
                    }
                    case Attacktypes.rangeinf2: {
                        // All 24 cells of the 5x5 square around the centre, including the adjacent
                        // ring, each as its own line.
                        IntPair[] tiles = {
                            new IntPair(X - 2,Y - 2), new IntPair(X - 2,Y - 1), new IntPair(X - 2,Y), new IntPair(X - 2,Y + 1), new IntPair(X - 2,Y + 2),
                            new IntPair(X - 1,Y - 2), new IntPair(X - 1,Y - 1), new IntPair(X - 1,Y), new IntPair(X - 1,Y + 1), new IntPair(X - 1,Y + 2),
                            new IntPair(X,Y + 1), new IntPair(X,Y - 1), new IntPair(X,Y - 2), new IntPair(X,Y + 2),
                            new IntPair(X + 1,Y - 2), new IntPair(X + 1,Y - 1), new IntPair(X + 1,Y), new IntPair(X + 1,Y + 1), new IntPair(X + 1,Y + 2),
                            new IntPair(X + 2,Y - 2), new IntPair(X + 2,Y - 1), new IntPair(X + 2,Y), new IntPair(X + 2,Y + 1), new IntPair(X + 2,Y + 2),
                        };
                        foreach( var t in tiles )
                            targetlist.Add(new List<IntPair>() { t });
                        break;
                    }
                }
                //去掉棋盘外的格子
                for( int i = targetlist.Count - 1; i >= 0; i-- ) {
                    for( int j = targetlist[i].Count - 1; j >= 0; j-- ) {
                        IntPair pair = targetlist[i][j];
                        if( pair.x < 0 || pair.x > 6 || pair.y < 0 || pair.y > 6 ) {
                            targetlist[i].Remove(targetlist[i][j]);
                        }
                    }
                    if( targetlist[i].Count == 0 ) targetlist.Remove(targetlist[i]);
                }
                return targetlist;
            } catch( Exception e ) {
                Q.print("######计算攻击范围时出现了错误######", Q.PrintType.Error);
                try {
                    string text = string.Empty;
                    text += "攻击类型" + attacktype + " X:" + X + " Y:" + Y + "\n";
                    Q.print(text, Q.PrintType.Error);
                } catch {
                    Q.print("获取错误信息失败", Q.PrintType.Error);
                }
                Q.print(e, Q.PrintType.Error);
                return new Selected_Attack_Target();
            }
        }
        /// <summary>
        /// The living pieces of either side in the range of the given type around p, without p;
        /// unless ignoringAbility, target-selection abilities filter them as in SelectPiece.
        /// </summary>
        public static List<Piece> Calculateattackrange(Attacktypes attacktype, Piece p, bool ignoringAbility) {
            return p.SelectPiece(attacktype, ignoringAbility);
        }
        #endregion
        #region 随从技能在选择时额外添加的逻辑
        /// <summary>
        /// Passes the shared selection to each of the attacker's abilities and then to the
        /// abilities of each candidate target. Every ability may edit the same object in place, and
        /// that object is returned.
        /// </summary>
        public Selected_Attack_Target TargetSelectAbility(Selected_Attack_Target targets) {
            try {
                foreach( var v in Abilitylist.Ab ) {
                    v.Judge_Attack_Range(this,targets);
                }
                // The candidate list is taken after the attacker's own abilities have run, so a
                // piece they removed gets no say. A piece that appears in two lines runs its
                // abilities twice.
                var pieces = (List<Piece>)targets;
                foreach( var v in pieces ) {
                    foreach( var i in v.Abilitylist.Ab ) {
                        i.Judge_Attack_Range(this,targets);
                    }
                }
                return targets;
            } catch( Exception e ) {
                Q.print("######实现目标选择类技能时出现了错误######", Q.PrintType.Error);
                try {
                    string text = string.Empty;
                    text += "随从名:" + piece_name + "\n";
                    text += "X:" + x + " Y:" + y + "\n";
                    Q.print(text, Q.PrintType.Error);
                } catch {
                    Q.print("获取错误信息失败", Q.PrintType.Error);
                }
                Q.print(e, Q.PrintType.Error);
                // On failure, the selection is returned as far as the abilities had edited it,
                // rather than an empty one.
                return targets;
            }
        }
        #endregion
        #region 不同阵营选择目标
        /// <summary>
        /// 返回的List按照离随从的距离从近到远排序<br/>
        /// 返回的List中的线都不可能会有空随从<br/>
        /// 里面的成员全是Piece不是null
        /// </summary>
        public Selected_Attack_Target SelectEnemys(Attacktypes area = Attacktypes.square, bool ignoringAbility = false, bool UseMyRange = false) {
            try {
                Selected_Attack_Target targetlist = UseMyRange ? Calculateattackrange() : Calculateattackrange(area,x,y);
                //判断选定的目标是否合法
                for( int i = targetlist.Count - 1; i >= 0; i-- ) {
                    for( int j = targetlist[i].Count - 1; j >= 0; j-- ) {
                        Piece p = Grid.Current[targetlist[i][j]];
                        if( p == null ) {
                            targetlist[i].Remove(targetlist[i][j]);
                            continue;
                        }
                        if( p.Side == Side ) {
                            targetlist[i].Remove(targetlist[i][j]);
                        } else if( p.Current_HP <= 0 ) {
                            targetlist[i].Remove(targetlist[i][j]);
                        }
                    }
                    if( targetlist[i].Count == 0 ) targetlist.Remove(targetlist[i]);
                }
                //技能相关，目标选择技能，可以认定技能在攻击范围计算之后生效
                if( ignoringAbility ) return targetlist;
                return TargetSelectAbility(targetlist);//返回覆盖选择
            } catch( Exception e ) {
                Q.print("######选择敌人时出现了错误######", Q.PrintType.Error);
                try {
                    string text = string.Empty;
                    text += "随从名:" + piece_name + "\n";
                    text += "X:" + x + " Y:" + y + "\n";
                    text += "攻击类型:" + area + " 是否忽略目标选择类技能:" + ignoringAbility + " 是否用随从本身的攻击范围覆盖:" + UseMyRange + "\n";
                    Q.print(text, Q.PrintType.Error);
                } catch {
                    Q.print("获取错误信息失败", Q.PrintType.Error);
                }
                Q.print(e, Q.PrintType.Error);
                return new Selected_Attack_Target();
            }
        }
        /// <summary>
        /// 返回的List按照离随从的距离从近到远排序<br/>
        /// 返回的List中的线都不可能会有空随从<br/>
        /// 里面的成员全是Piece不是null
        /// </summary>
        public Selected_Attack_Target SelectAllys(Attacktypes area = Attacktypes.square, bool UseMyRange = false) {
            try {
                Selected_Attack_Target targetlist = UseMyRange ? Calculateattackrange() : Calculateattackrange(area,x,y);
                //判断选定的目标是否合法
                for( int i = targetlist.Count - 1; i >= 0; i-- ) {
                    for( int j = targetlist[i].Count - 1; j >= 0; j-- ) {
                        Piece p = Grid.Current[targetlist[i][j]];
                        if( p == null ) {
                            targetlist[i].Remove(targetlist[i][j]);
                            continue;
                        }
                        if( p.Side != Side ) {
                            targetlist[i].Remove(targetlist[i][j]);
                        } else if( p.Current_HP <= 0 ) {
                            targetlist[i].Remove(targetlist[i][j]);
                        }
                    }
                    if( targetlist[i].Count == 0 ) targetlist.Remove(targetlist[i]);
                }
                return targetlist;
            } catch( Exception e ) {
                Q.print("######选择友军时出现了错误######", Q.PrintType.Error);
                try {
                    string text = string.Empty;
                    text += "随从名:" + piece_name + "\n";
                    text += "X:" + x + " Y:" + y + "\n";
                    text += "攻击类型:" + area + " 是否用随从本身的攻击范围覆盖:" + UseMyRange + "\n";
                    Q.print(text, Q.PrintType.Error);
                } catch {
                    Q.print("获取错误信息失败", Q.PrintType.Error);
                }
                Q.print(e, Q.PrintType.Error);
                return new Selected_Attack_Target();
            }
        }
        /// <summary>
        /// 返回的List按照离随从的距离从近到远排序<br/>
        /// 返回的List中的线都不可能会有空格子<br/>
        /// 里面的成员未必存在随从
        /// </summary>
        public Selected_Attack_Target SelectTiles(Attacktypes area = Attacktypes.square, bool UseMyRange = false) {
            try {
                Selected_Attack_Target targetlist = UseMyRange ? Calculateattackrange() : Calculateattackrange(area,x,y);
                //判断选定的目标是否合法
                for( int i = targetlist.Count - 1; i >= 0; i-- ) {
                    for( int j = targetlist[i].Count - 1; j >= 0; j-- ) {
                        Piece p = Grid.Current[targetlist[i][j]];
                        if( p != null ) {
                            targetlist[i].Remove(targetlist[i][j]);
                        }
                    }
                    if( targetlist[i].Count == 0 ) targetlist.Remove(targetlist[i]);
                }
                return targetlist;
            } catch( Exception e ) {
                Q.print("######选择空地时出现了错误######", Q.PrintType.Error);
                try {
                    string text = string.Empty;
                    text += "随从名:" + piece_name + "\n";
                    text += "X:" + x + " Y:" + y + "\n";
                    text += "攻击类型:" + area + " 是否用随从本身的攻击范围覆盖:" + UseMyRange + "\n";
                    Q.print(text, Q.PrintType.Error);
                } catch {
                    Q.print("获取错误信息失败", Q.PrintType.Error);
                }
                Q.print(e, Q.PrintType.Error);
                return new Selected_Attack_Target();
            }
        }
        #endregion
        #region 查找能攻击到的对象
        /// <summary>
        /// 返回的List按照离随从的距离从近到远排序<br/>
        /// 返回的List中的线都不可能会有空随从<br/>
        /// 里面的成员全是Piece不是null
        /// </summary>
        public Selected_Attack_Target SelectPiece(Attacktypes area = Attacktypes.square, bool ignoringAbility = false, bool UseMyRange = false) {
            try {
                Selected_Attack_Target targetlist = UseMyRange ? Calculateattackrange() : Calculateattackrange(area,x,y);
                //判断选定的目标是否合法
                for( int i = targetlist.Count - 1; i >= 0; i-- ) {
                    for( int j = targetlist[i].Count - 1; j >= 0; j-- ) {
                        Piece p = Grid.Current[targetlist[i][j]];
                        if( p == null || p.Current_HP <= 0 ) {
                            targetlist[i].Remove(targetlist[i][j]);
                        }
                    }
                    if( targetlist[i].Count == 0 ) targetlist.Remove(targetlist[i]);
                }
                //技能相关，目标选择技能，可以认定技能在攻击范围计算之后生效
                if( ignoringAbility ) return targetlist;
                return TargetSelectAbility(targetlist);//返回覆盖选择
            } catch( Exception e ) {
                Q.print("######无视阵营选择随从时出现了错误######", Q.PrintType.Error);
                try {
                    string text = string.Empty;
                    text += "随从名:" + piece_name + "\n";
                    text += "X:" + x + " Y:" + y + "\n";
                    text += "攻击类型:" + area + " 是否用随从本身的攻击范围覆盖:" + UseMyRange + "\n";
                    Q.print(text, Q.PrintType.Error);
                } catch {
                    Q.print("获取错误信息失败", Q.PrintType.Error);
                }
                Q.print(e, Q.PrintType.Error);
                return new Selected_Attack_Target();
            }
        }
        #endregion

        #region 尝试对一个目标发动攻击
        /// <summary>
        /// 从当前随从的位置向target发出攻击，成功时返回True,否则返回False
        /// </summary>
        public bool TryAttack(Piece target) {
            try {
                List<List<IntPair>> targetlist = SelectPiece(ignoringAbility: true,UseMyRange: true);
                List<List<IntPair>> newtargets = new List<List<IntPair>>();
                for( int i = 0; i < targetlist.Count; i++ ) {
                    for( int j = 0; j < targetlist[i].Count; j++ ) {
                        Piece _p = Grid.Current[targetlist[i][j]];
                        if( _p == target ) {
                            newtargets.Add(new List<IntPair>(targetlist[i]));
                        }
                    }
                }
                if( newtargets.Count != 0 ) {//能攻击到这个随从
                    List<Piece> targets = new List<Piece>();
                    // All pieces in that line become defenders. For example, a right-hand through
                    // line [(3,2),(4,2)] aimed at the piece on (4,2) hits both pieces.
                    foreach( var v in newtargets[0] )
                        targets.Add(Grid.Current[v]);
                    // The damage is the attack value at the moment the event is queued.
                    GridEvent_Attack e = new GridEvent_Attack() { Attacker = this, defender = targets, Damage = Current_Attack, AddDamage = 0 };
                    e.Callback += ev => {//添加回调接口，判断攻击是否成功
                        if( ev.successful ) {
                            Attacked = true;
                        }
                        // The animation is played whether or not the attack succeeded.
                        PlayAttackAnimation(newtargets[0]);//播放攻击动画
                    };
                    GridEventManager.instance.EnQueueEvent(e);
                    // True means an attack event was queued, not that it hit. False means the
                    // target is outside the piece's own range.
                    return true;
                }
                return false;
            } catch( Exception e ) {
                Q.print("######判断是否能够对特定随从进行攻击时出现了错误######", Q.PrintType.Error);
                try {
                    string text = string.Empty;
                    text += "攻击方随从名:" + piece_name + "\n";
                    text += "X:" + x + " Y:" + y + "\n";
                    text += "被攻击方随从名:" + target.piece_name + "\n";
                    text += "X:" + target.x + " Y:" + target.y + "\n";
                    Q.print(text, Q.PrintType.Error);
                } catch {
                    Q.print("获取错误信息失败", Q.PrintType.Error);
                }
                Q.print(e, Q.PrintType.Error);
                return false;
            }
        }
        #endregion

        #region 随从受到伤害
        /// <summary>
        /// Both damage values are floored at 0. For example, with HP 3, Damage 2 and add_Damage 2,
        /// HP drops to -1 and a death event is queued. The damage types are only written into the
        /// log text here.
        /// </summary>
        public void BeHurt(int Damage,int add_Damage,bool miss,IDamageSource s,List<DamageType> damage_type,bool hurtainm = true) {//注意，这里的Damage指的还是攻击力
            try {
                string text = "(";
                foreach( var v in damage_type ) {
                    text += v + " ";
                }
                text += ")";
                Damage = Mathf.Max(0,Damage);//伤害下限为0
                add_Damage = Mathf.Max(0,add_Damage);//额外伤害下限为0
                Q.print("结算 " + Name_Depend_On_Language + "(" + x + ", " + y + ") 受到 " + s.SourceName + " 造成" + Damage + "+" + add_Damage + " " + text + " 伤害 ");
                if( miss ) Q.print("但是被闪避了");
                // Records whether the piece was already dead before this hit, so that hitting a
                // dead piece again does not queue a second death.
                bool skip = Current_HP <= 0;
                if( !miss )//伤害未被闪避
                    Current_HP -= Damage + add_Damage;
                // The hurt animation is queued even when the hit missed.
                Performance.Adds(Piece_Animator.BeHurt_Animation.Play(this, Damage, add_Damage, miss,hurtainm));
                //之前的血量如果已经小于0死亡了，则取消他的死亡判断，防止出现处理逻辑不断进入的bug
                if( !skip && Current_HP <= 0 ) {
                    // LastWord is 0 when the maximum health is 0 or less, and 1 otherwise. Death
                    // later uses this to choose its log wording.
                    GridEventManager.instance.EnQueueEvent(new GridEvent_Death() { Victim = this, source = s, LastWord = Current_Max_Hp <= 0 ? 0 : 1 });
                }
            } catch( Game_Over ) { throw; } catch( Exception e ) {
                Q.print("######随从受到伤害时出现了错误######", Q.PrintType.Error);
                try {
                    string text = string.Empty;
                    text += "随从名:" + piece_name + "\n";
                    text += "X:" + x + " Y:" + y + "\n";
                    text += "伤害数值:" + Damage + " 额外伤害数值:" + add_Damage + " 是否被闪避:" + miss + " 来源:" + s + " 是否播放动画:" + hurtainm + "\n";
                    Q.print(text, Q.PrintType.Error);
                } catch {
                    Q.print("获取错误信息失败", Q.PrintType.Error);
                }
                Q.print(e, Q.PrintType.Error);
            }
        }
        #endregion
        #region 随从受到治疗
        public void BeHealed(int n,IHealSource s) {
            try {
                Q.print("结算 " + piece_name + "(" + x + ", " + y + ") 受到 " + s.SourceName + " 造成的" + n + " 治疗 ");
                // Capped at the maximum. For example, HP 2 of 5 healed by 4 becomes 5.
                Current_HP = Mathf.Min(Current_Max_Hp,Current_HP + n);
            } catch( Exception e ) {
                Q.print("######随从受到治疗时出现了错误######", Q.PrintType.Error);
                try {
                    string text = string.Empty;
                    text += "随从名:" + piece_name + "\n";
                    text += "X:" + x + " Y:" + y + "\n";
                    text += "治疗数值:" + n + " 来源:" + s + "\n";
                    Q.print(text, Q.PrintType.Error);
                } catch {
                    Q.print("获取错误信息失败", Q.PrintType.Error);
                }
                Q.print(e, Q.PrintType.Error);
            }
        }
        #endregion
        #region 随从死亡
        /// <summary>
        /// Queues the death animation and then an event that returns the piece to its own side's
        /// grave, or to Egrave when it belongs to the opposing side. A lastword of 0 or less only
        /// changes the log wording.
        /// </summary>
        public void Death(int lastword = 1) {
            try {
                if( lastword > 0 ) {
                    Q.print("结算 " + Name_Depend_On_Language + "(" + x + ", " + y + ") 死亡 ");
                } else {
                    Q.print("结算 " + Name_Depend_On_Language + "(" + x + ", " + y + ") 被牺牲 ");
                }
                Performance.Adds(Piece_Animator.Death_Animation.Play(this));
                Grid grid = Grid.Current;
                GridEventManager.instance.EnQueueEvent(new GridEvent_Piece_Return_To_Storage() { ThePiece = this, TheStorage = Side != grid.Side ? grid.Egrave : grid.Grave });
            } catch( Exception e ) {
                Q.print("######随从死亡时出现了错误######", Q.PrintType.Error);
                try {
                    string text = string.Empty;
                    text += "随从名:" + piece_name + "\n";
                    text += "X:" + x + " Y:" + y + "\n";
                    text += "发动亡语次数:" + lastword + "\n";
                    Q.print(text, Q.PrintType.Error);
                } catch {
                    Q.print("获取错误信息失败", Q.PrintType.Error);
                }
                Q.print(e, Q.PrintType.Error);
            }
        }
        #endregion
        #region 设置出场顺序
        public void SetOrdre(int n) {
            // Init comes first so that, when a grid exists, the order listener is attached before
            // the change fires and the frame gets updated.
            Init();
            Ordre = n;
        }
        /// <summary>
        /// 将随从的生命值回满
        /// </summary>
        public void Reset_HP_To_Full() {
            Init();
            Current_HP = Current_Max_Hp;
        }
        /// <summary>
        /// Negative values lower attack with no floor. Init runs before the change so the attack
        /// listener is attached first.
        /// </summary>
        public void IncreaseAttack(int n) {
            if( n > 0 ) {
                Q.print(Name_Depend_On_Language + "(" + x + ", " + y + ") 的攻击力上升了" + n + "点");
            }
            if( n < 0 ) {
                Q.print(Name_Depend_On_Language + "(" + x + ", " + y + ") 的攻击力下降了" + (-n) + "点");
            }
            Init();
            Current_Attack += n;
        }
        /// <summary>
        /// A positive n raises both the maximum and current health. A negative n lowers only the
        /// maximum, and current health is then clamped to it. For example, 3 of 5 with n = -3
        /// becomes 2 of 2.
        /// </summary>
        public void IncreaseHP(int n, IDamageSource source = null) {
            if( n > 0 ) {
                Q.print(Name_Depend_On_Language + "(" + x + ", " + y + ") 的生命最大值值上升了" + n + "点");
            }
            if( n < 0 ) {
                Q.print(Name_Depend_On_Language + "(" + x + ", " + y + ") 的生命最大值值下降了" + (-n) + "点");
            }
            Init();
            // Captured before the change so that a piece already at 0 current or maximum health
            // does not queue another death.
            bool skip = Current_HP <= 0 || Current_Max_Hp <= 0;
            Current_Max_Hp += n;
            if( n > 0 ) {
                Current_HP += n;
            }
            if( Current_HP > Current_Max_Hp ) {
                Current_HP = Current_Max_Hp;
            }
            // Death is queued when max HP reaches 0 or less on a living piece, with no LastWord
            // set on the event here.
            if( !skip && Current_Max_Hp <= 0 ) {
                GridEventManager.instance.EnQueueEvent(new GridEvent_Death() { Victim = this, source = source });
            }
        }
        #endregion
        /// <summary>
        /// 播放攻击动画
        /// </summary>
        /// <param name="l">攻击目标的位置</param>
        public void PlayAttackAnimation(List<IntPair> l) {
            try {
                Q.print(Name_Depend_On_Language + "(" + x + ", " + y + ") 发动了攻击");
                List<Piece> targets = new List<Piece>();
                foreach( var v in l ) {
                    targets.Add(Grid.Current[v]);
                }
                Performance.Adds(Piece_Animator.Attack_Animation.Play(this,targets));
            } catch( Exception e ) {
                Q.print("######随从攻击动画时出现了错误######", Q.PrintType.Error);
                try {
                    string text = string.Empty;
                    text += "随从名:" + piece_name + "\n";
                    text += "X:" + x + " Y:" + y + "\n";
                    Q.print(text, Q.PrintType.Error);
                } catch {
                    Q.print("获取错误信息失败", Q.PrintType.Error);
                }
                Q.print(e, Q.PrintType.Error);
            }
        }
        /// <summary>
        /// 播放出场动画
        /// </summary>
        public void PuttingAnimation() {
            // Plays relative to the tile's transform, so Tile must be set before this is called.
            try {
                Performance.Adds(Piece_Animator.Put_Animation.Enter(this,Tile.transform));
            } catch( Exception e ) {
                Q.print("######出场动画出现了错误######", Q.PrintType.Error);
                try {
                    string text = string.Empty;
                    text += "随从名:" + piece_name + "\n";
                    text += "X:" + x + " Y:" + y + "\n";
                    Q.print(text, Q.PrintType.Error);
                } catch {
                    Q.print("获取错误信息失败", Q.PrintType.Error);
                }
                Q.print(e, Q.PrintType.Error);
            }
        }
        public void LandingAnimation() {
            try {
                // Same as PuttingAnimation but plays the landing step; Tile must be set here as
                // well.
                Performance.Adds(Piece_Animator.Put_Animation.Land(this, Tile.transform));
            }catch(Exception e ) {
                Q.print("######出场动画出现了错误######", Q.PrintType.Error);
                try {
                    string text = string.Empty;
                    text += "随从名:" + piece_name + "\n";
                    text += "X:" + x + " Y:" + y + "\n";
                    Q.print(text, Q.PrintType.Error);
                } catch {
                    Q.print("获取错误信息失败", Q.PrintType.Error);
                }
                Q.print(e, Q.PrintType.Error);
            }
        }
        /// <summary>
        /// Each update coroutine writes its text, clears Performance.Performing and yields once.
        /// </summary>
        private IEnumerator PUpdateHP( int value) {
            Thp.text = value.ToString();
            Performance.Performing = false;
            yield return null;
        }
        private IEnumerator PUpdateAtt(int value) {
            Tattack.text = value.ToString();
            Performance.Performing = false;
            yield return null;
        }
        private IEnumerator PUpdateOrder(int value) {
            // Reads Ordre rather than the value parameter. Ordre already holds the new value,
            // because the setter assigns it before invoking the listener.
            if( Ordre != -1 )
                Tordre.text = Ordre.ToString();
            else
                Tordre.text = "N";
            Performance.Performing = false;
            yield return null;
        }
        private IEnumerator PUpdateCost(int value) {
            Tcost.text = value.ToString();
            Performance.Performing = false;
            yield return null;
        }
        /// <summary>
        /// The public coroutine for changing side colour. SetColor rebuilds the frame, and then the
        /// coroutine clears Performance.Performing and yields once.
        /// </summary>
        public IEnumerator PChangeSide(SideColor c) {
            SetColor(c);
            Performance.Performing = false;
            yield return null;
        }
        #region 随从注册监听器
        /// <summary>
        /// Calls Register on every attached ability. Init calls this as its last step before
        /// marking the piece initialised.
        /// </summary>
        public override void RegisterListener() {
            foreach( Ability i in Abilitylist.Ab )
                i.Register();
        }
        #endregion
        public override void DisregisterListener() {
            // An uninitialised piece is fully initialised, with its abilities registered, before
            // they are all unregistered.
            Init();
            foreach( Ability i in Abilitylist.Ab )
                i.Disregister();
        }
        public override string CardName => Piecename;
        public override string Name_Depend_On_Language => Piece_Name_Depend_On_Language;
        public override string GetNaiveDescription//工具提示的文本内容
        {
            get {
                string temp = string.Empty;
                // The first two strings of the ability description are joined. A fallback text is
                // used when both are empty, and the tile's name is appended in bold when the piece
                // stands on a tile.
                var des = Abilitylist.Description();
                temp += des[0] + des[1];
                temp = temp != string.Empty ? temp : "无技能";
                if( Tile != null ) {
                    temp += "\n";
                    temp += "<b>" + Tile.Description.Name + "</b>";
                }
                return temp;
            }
        }
        /// <summary>
        /// Falls back to placeholder text when the localised story is empty.
        /// </summary>
        public override string GetStory => "<b>\n" + Name_Depend_On_Language + "</b>\n" + (Piece_Story_Depend_On_Language != string.Empty ? Piece_Story_Depend_On_Language : "卡片故事简介");
        public override string Description//工具提示的文本内容
        {
            get {
                string temp = string.Empty;
                // Prefixes notes for through attack types and for a cost of 0, then adds the
                // ability description with the same empty fallback as GetNaiveDescription.
                if( Attack_Type == Attacktypes.through2 || Attack_Type == Attacktypes.throughinf ) {
                    temp += new Multiple_Language_String("此随从会同时攻击直线方向上的所有目标", string.Empty, string.Empty, string.Empty).Value + "\n";
                }
                if( Cost == 0 ) {
                    temp += new Multiple_Language_String("此卡牌不占用出牌机会", string.Empty, string.Empty, string.Empty).Value + "\n";
                }
                var des = Abilitylist.Description();
                temp += des[0] + des[1];
                temp = temp != string.Empty ? temp : "无技能";
                return temp;
            }
        }
        /// <summary>
        /// Destroys the current frame child, instantiates the red or blue frame prefab for this
        /// rarity, and names it "frame" so that the next call finds it. It then rebinds the four
        /// text fields and fills them with the current values.
        /// </summary>
        public void SetColor( SideColor c ) {
            GameObject prefab;
            Transform t = transform.Find("frame");
            if( t != null ) Destroy(t.gameObject);
            if( c == SideColor.red ) {
                prefab = GameObject.Instantiate(AssetBundleLoader.Current.LoadAsset<GameObject>("frame_prefab/2","framer" + rarity, false));
            } else {
                prefab = GameObject.Instantiate(AssetBundleLoader.Current.LoadAsset<GameObject>("frame_prefab/2","frameb" + rarity, false));
            }
            prefab.transform.SetParent(transform);
            prefab.name = "frame";
            prefab.transform.localPosition = Vector3.zero;
            prefab.transform.localScale = Vector3.one;
            Tattack = prefab.transform.Find("attack").GetComponent<TextMeshProUGUI>();
            Thp = prefab.transform.Find("hp").GetComponent<TextMeshProUGUI>();
            Tcost = prefab.transform.Find("cost").GetComponent<TextMeshProUGUI>();
            Tordre = prefab.transform.Find("ordre").GetComponent<TextMeshProUGUI>();
            Tattack.text = Current_Attack.ToString();
            Thp.text = Current_HP.ToString();
            Tcost.text = Cost.ToString();
            if( Ordre != -1 )
                Tordre.text = Ordre.ToString();
            else
                Tordre.text = "N";
        }
        /// <summary>
        /// Exposes stats by enum for judgements. Lost_HP is the maximum minus the current health,
        /// for example 5 - 2 = 3. An unlisted value throws.
        /// </summary>
        public int this[Piece_Judgement.Piece_Property choice] => choice switch {
            Piece_Judgement.Piece_Property.Current_Attack => Current_Attack,
            Piece_Judgement.Piece_Property.Current_Max_Hp => Current_Max_Hp,
            Piece_Judgement.Piece_Property.Original_Attack => Original_Attack,
            Piece_Judgement.Piece_Property.Current_Hp => Current_HP,
            Piece_Judgement.Piece_Property.Original_HP => Original_hp,
            Piece_Judgement.Piece_Property.Lost_HP => Current_Max_Hp - Current_HP,
            Piece_Judgement.Piece_Property.Order => Ordre,
            Piece_Judgement.Piece_Property.Rarity => Rarity,
            _ => throw new Exception("Piece_Property"),
        };
        #region 卡牌选择交互
        /// <summary>
        /// Each pointer and drag handler forwards the event, with this piece, to the current
        /// Selector.
        /// </summary>
        public override void OnPointerDown(PointerEventData eventData) {
            Selector.Current.PointerDown(this,eventData);
        }
        public override void OnPointerUp(PointerEventData eventData) {
            Selector.Current.PointerUp(this,eventData);
        }
        public override void OnPointerClick(PointerEventData eventData) {
            Selector.Current.PointerClick(this,eventData);
        }
        public override void OnDrag(PointerEventData eventData) {
            Selector.Current.Drag(this,eventData);
        }
        public override void OnPointerEnter(PointerEventData eventData) {
            Selector.Current.PointerEnter(this,eventData);
        }
        public override void OnPointerExit(PointerEventData eventData) {
            Selector.Current.PointerExit(this,eventData);
        }
        public override void OnBeginDrag(PointerEventData eventData) {
            Selector.Current.BeginDrag(this,eventData);
        }
        public override void OnEndDrag(PointerEventData eventData) {
            Selector.Current.EndDrag(this,eventData);
        }
        #endregion
        /// <summary>
        /// Raised with (old, new) only when Ordre actually changes.
        /// </summary>
        public event Action<int, int> Ordre_Listener;
        /// <summary>
        /// 出牌顺序，从小到大依次放在场地上
        /// </summary>
        public int Ordre {
            get => ordre;
            // Writing the same value again does nothing, so no text refresh is queued.
            set {
                if( ordre != value ) {
                    int previous = ordre;
                    ordre = value;
                    Ordre_Listener?.Invoke(previous,value);
                }
            }
        }
        public string Piecename {
            get => piece_name;
            set => piece_name = value;
        }
        #region 关于攻击相关内容
        public int Original_Attack => original_attack;
        public event Action<int, int> Current_Attack_Listener;
        public int Current_Attack {
            get => current_attack;
            // Fires Current_Attack_Listener with the old and new values, and only when the value
            // changes.
            set {
                if( current_attack != value ) {
                    int previous = current_attack;
                    current_attack = value;
                    Current_Attack_Listener?.Invoke(previous,value);
                }
            }
        }
        public Attacktypes Attack_Type {
            get => attack_type;
            set => attack_type = value;
        }
        #endregion
        #region 关于生命相关内容
        public int Original_hp => original_hp;
        /// <summary>
        /// A plain field setter with no event, unlike Current_HP.
        /// </summary>
        public int Current_Max_Hp {
            get => current_max_hp;
            set => current_max_hp = value;
        }
        public event Action<int, int> Current_HP_Listener;
        public int Current_HP {
            get => current_hp;
            // Fires Current_HP_Listener with (old, new) only when the value changes. BeHealed,
            // BeHurt and IncreaseHP all go through here.
            set {
                if( current_hp != value ) {
                    int previous = current_hp;
                    current_hp = value;
                    Current_HP_Listener?.Invoke(previous,value);
                }
            }
        }
        #endregion
        /// <summary>
        /// Setting X or Y directly does not raise Coordinate_Listener; only the Coordinate setter
        /// does.
        /// </summary>
        public int X {
            get => x;
            set => x = value;
        }
        public int Y {
            get => y;
            set => y = value;
        }
        /// <summary>
        /// Fetched with GetComponent the first time it is needed and cached after that.
        /// </summary>
        public Abilitylist Abilitylist {
            get {
                if( abilitylist == null ) abilitylist = GetComponent<Abilitylist>();
                return abilitylist;
            }
        }
        /// <summary>
        /// Setting this back to false lets the next Init call run every step again.
        /// </summary>
        public bool Inited {
            get => inited;
            set => inited = value;
        }
        public bool Frame_Inited {
            get => frameInited;
            set => frameInited = value;
        }
        /// <summary>
        /// Returns the cached sprite, or loads it asynchronously from the fullimage bundle path for
        /// ImageVersion and this piece's name. A null result is passed to the callback but not
        /// cached, so the next call tries to load again.
        /// </summary>
        public override void Full_Img(Action<Sprite> callback) {
            if( full_Img != null ) {
                callback(full_Img);
            } else {
                AssetBundleLoader.Current.LoadAssetAsync<Sprite>("piece/fullimage" + ImageVersion + "/" + piece_name,piece_name,false,(Sprite sprite) => {
                    if( sprite != null )
                        full_Img = sprite;
                    callback(sprite);
                });
            }
        }
        public bool Acted {
            get => acted;
            set => acted = value;
        }
        public Tile Tile {
            get => tile;
            set => tile = value;
        }
        public AttackRange Attack_Range {
            // Creates a range bound to this piece when none exists, and makes sure its p field
            // refers to a piece before returning it.
            get {
                if( attack_Range == null )
                    attack_Range = new AttackRange(this);
                if( attack_Range.p == null )
                    attack_Range.p = this; 
                return attack_Range;
            }
            set => attack_Range = value;
        }
        public string Attack_Range_Json {
            get => __attack_Range_Json;
            set => __attack_Range_Json = value;
        }
        public event Action<IntPair, IntPair> Coordinate_Listener;
        public IntPair Coordinate {
            get => new IntPair(X,Y);
            // Raises Coordinate_Listener with the old and new positions even when the value is
            // unchanged.
            set {
                IntPair tp = new IntPair(X,Y);
                X = value.x;
                Y = value.y;
                Coordinate_Listener?.Invoke(tp,value);
            }
        }
        public string Piece_Name_Depend_On_Language {
            get {
                // Fetches and caches the description component on first use; the story getter and
                // ContainsKeyWord share it.
                if( Piece_Description == null )
                    Piece_Description = GetComponent<Multiple_Language_Description>();
                return Piece_Description.Name;
            }
        }
        public string Piece_Story_Depend_On_Language {
            get {
                if( Piece_Description == null )
                    Piece_Description = GetComponent<Multiple_Language_Description>();
                return Piece_Description.Story;
            }
        }
        /// <summary>
        /// Same caching and retry behaviour as Full_Img, using the icon bundle path.
        /// </summary>
        public void Icon(Action<Sprite> callback) {
            if( icon != null ) {
                callback(icon);
            } else {
                AssetBundleLoader.Current.LoadAssetAsync<Sprite>("piece/icon" + ImageVersion + "/" + piece_name,piece_name,false,(Sprite sprite) => {
                    if( sprite != null )
                        icon = sprite;
                    callback(sprite);
                });
            }
        }
        public override bool ContainsKeyWord(string keyword, int depth) {
            if( Piece_Description == null )
                Piece_Description = GetComponent<Multiple_Language_Description>();
            // A depth below 2 checks the piece's own description at depth 0. A depth of 1 or more
            // also checks each ability's description at depth - 1. For example, depth 2 checks the
            // piece at 2 and the abilities at 1, while depth 0 checks only the piece at 0.
            if( Piece_Description.ContainsKeyWord(keyword,depth < 2 ? 0 : depth) ) return true;
            if( depth >= 1 ) {
                foreach( var i in Abilitylist.Ab ) {
                    if( i.MDescription.ContainsKeyWord(keyword,depth - 1) ) return true;
                }
            }
            return false;
        }
        public Piece_AnimationList Piece_Animator {
            get {
                if( animator == null ) 
                    animator = GetComponent<Piece_AnimationList>();
                return animator;
            }
        }
        /// <summary>
        /// Exposes the piece animation list as the base card animator.
        /// </summary>
        public override Dordaria.Animation.DeckCreatorAnimation.Card_AnimationList Animator => Piece_Animator;
        public List<DamageType> Damage_type {
            // The getter returns a copy, but the setter stores the list it is given without
            // copying it.
            get => new List<DamageType>(damage_type);
            set => damage_type = value;
        }
        public TextMeshProUGUI Tattack {
            get => tattack;
            set => tattack = value;
        }
        public TextMeshProUGUI Thp {
            get => thp;
            set => thp = value;
        }
        public TextMeshProUGUI Tcost {
            get => tcost;
            set => tcost = value;
        }
        public TextMeshProUGUI Tordre {
            get => tordre;
            set => tordre = value;
        }

        /// <summary>
        /// The name shown in damage logs, such as those BeHurt writes about the source of a hit.
        /// </summary>
        public string SourceName => Name_Depend_On_Language;

        public event Action<bool> AttackedListener;
        public bool Attacked {
            get => attacked;
            // Fires AttackedListener with the new value, and only when the value changes.
            set {
                if( attacked != value ) {
                    attacked = value;
                    AttackedListener?.Invoke(attacked);
                }
            }
        }
    }
}
