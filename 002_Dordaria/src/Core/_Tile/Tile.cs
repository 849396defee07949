/*
 * Base component for one grid cell. It holds its coordinates and at most one piece, shows attack
 * and move highlights, forwards pointer input to the Selector, and gives subclasses hooks into the
 * grid event system. Tiles are built by CreateTile from asset-bundle prefabs, then Init sets the
 * coordinates and calls Register so that a subclass can subscribe to events; DisRegister must be
 * called before a tile is discarded. The subclasses here react in AfterEvent by queueing a
 * GridEvent_TileEffect and do the actual work in Excute.
 */
using Dordaria.Animation.UIAnimation;
using Dordaria.Core;
using Dordaria._GridEvent;
using Dordaria.Other;
using Dordaria.Other.Multiple_Language_Support;
using Dordaria._Selector;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Dordaria.Core._Tile
{
    [RequireComponent(typeof(Multiple_Language_Description))]
    public abstract class Tile : MonoBehaviour, ISelectableGridObject, IGridEventListener, IDamageSource, IHealSource, IMiniDescriptable, IAbilitySource, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerClickHandler, IGridEventSource
    {
        /// <summary>
        /// Prefab names within the "tile_prefab" bundle, passed to CreateTile and to tile
        /// transformation events.
        /// </summary>
        public const string General = "General_Tile";
        public const string Forest = "Forest_Tile";
        public const string Swamp = "Swamp_Tile";
        public const string Burning_Forest = "Burning_Forest_Tile";
        public const string Lava = "Lava_Tile";
        public const string River = "River_Tile";
        public const string Shadow = "Shadow_Tile";
        public const string Spike = "Spike_Tile";
        public const string Abyss = "Abyss_Tile";
        public const string Fortress = "Fortress_Tile";
        public const string Deep_River = "Deep_River_Tile";
        public const string Trap_Hole = "Trap_Hole_Tile";
        public const string Magic_Circle = "Magic_Circle_Tile";
        public const string Scorch = "Scorch_Tile";
        public const string Stronghold = "Stronghold_Tile";
        public const string Glacier = "Glacier_Tile";
        public const string Mineral = "Mineral_Tile";
        public const string Turret = "Turret_Tile";
        public const string Frozen_Soil = "Frozen_Soil";

        protected int x;
        protected int y;
        private Piece piece;
        private UnityEngine.UI.Image attack_zone;
        private UnityEngine.UI.Image available_zone;
        private Multiple_Language_Description description;

        private static Predicate<Tile> anp;

        public int X { get => x; set => x = value; }
        public int Y { get => y; set => y = value; }
        /// <summary>
        /// Looked up lazily on first use; RequireComponent ensures the component is present on the
        /// GameObject.
        /// </summary>
        public Multiple_Language_Description Description
        {
            get
            {
                if (description == null)
                {
                    description = GetComponent<Multiple_Language_Description>();
                }
                return description;
            }

            set
            {
                description = value;
            }
        }
        public string Name_Depend_On_Language { get => Description.Name; }
        public string GetNaiveDescription { get => Description.Description; }
        public string SourceName => Name_Depend_On_Language;
        /// <summary>
        /// Created on first access by instantiating the "attackzone" image from the "standard"
        /// bundle as a child of this tile, so a tile that is never aimed at carries no overlay.
        /// </summary>
        public Image Attack_zone
        {
            get
            {
                if (attack_zone == null)
                {
                    attack_zone = Instantiate(AssetBundleLoader.Current.LoadAsset<Image>("standard", "attackzone"), transform);
                }
                return attack_zone;
            }
        }
        public Image Available_zone
        {
            get
            {
                if (available_zone == null)
                {
                    available_zone = Instantiate(AssetBundleLoader.Current.LoadAsset<Image>("standard", "availablezone"), transform);
                }
                return available_zone;
            }
        }
        public IntPair Coordinate
        {
            get
            {
                return new IntPair(X, Y);
            }

            set
            {
                this.X = value.x;
                this.y = value.y;
            }
        }
        /// <summary>
        /// Square attack range around this tile's coordinates plus the tile itself, with every
        /// occupied tile removed.
        /// </summary>
        public List<Tile> NineEmptyTile
        {
            get
            {
                List<Tile> result = new List<Tile>();
                result = (List<Tile>)Piece.Calculateattackrange(Attacktypes.square, x, y);
                result.Add(this);
                result.RemoveAll(t => t.piece != null);
                return result;
            }
        }
        public Piece Piece
        {
            get => piece;
            // Setting a piece also points that piece back at this tile, and then OnPieceChange
            // receives the old and the new occupant; clearing to null leaves the old piece's Tile
            // reference as it was.
            set
            {
                var oldp = piece;
                piece = value;
                if (piece != null)
                {
                    piece.Tile = this;
                }
                OnPieceChange(oldp, piece);
            }
        }

        GameObject IMiniDescriptable.gameObject => gameObject;
        protected Tile()
        {
        }

        /// <summary>
        /// The x and y arguments are not used here, so callers must call Init afterwards to set the
        /// coordinates and register events. An unknown name falls back to the General prefab.
        /// </summary>
        public static Tile CreateTile(string name, int x, int y, Transform parent = null)
        {
            Tile prefab = AssetBundleLoader.Current.LoadAsset<Tile>("tile_prefab", name) ?? AssetBundleLoader.Current.LoadAsset<Tile>("tile_prefab", General);
            prefab = GameObject.Instantiate(prefab, parent);
            return prefab;
        }

        //初始化方法	
        public void Init(int x, int y)
        {
            this.x = x; this.y = y;
            Register();
        }
        /// <summary>
        /// Returns false without changing anything when the tile is already occupied; otherwise it
        /// places p and returns true.
        /// </summary>
        public bool PutPiece(Piece p)
        {
            if (Piece != null)
            {
                return false;
            }
            Piece = p;
            Piece.Tile = this;
            return true;
        }
        public void ShowAimed()
        {
            // Moving the overlay to the last sibling draws it above the tile's other children
            // before it fades to opaque white over 0.3 seconds.
            Attack_zone.transform.SetAsLastSibling();
            Attack_zone.DOColor(Color.white, 0.3f);


        }
        public void ShowAvailable()
        {
            Available_zone.transform.SetAsLastSibling();
            Available_zone.DOColor(Color.white, 0.3f);

        }
        public void HideAimed()
        {
            // Fades only the alpha to zero over 0.3 seconds; the overlay object stays in place for
            // the next ShowAimed.
            Attack_zone.DOColor(new Color(1f, 1f, 1f, 0f), 0.3f);

        }
        public void HideAvailable()
        {
            Available_zone.DOColor(new Color(1f, 1f, 1f, 0f), 0.3f);

        }

        //点击事件处理	
        public void OnPointerEnter(PointerEventData eventData)
        {
            // Hover is forwarded only for empty tiles; hovering over an occupied tile is not
            // reported by the tile.
            if (Piece == null)
            {
                Selector.Current.PointerEnter(this, eventData);
            }
        }
        public void OnPointerExit(PointerEventData eventData)
        {
            if (Piece == null)
            {
                Selector.Current.PointerExit(this, eventData);
            }
        }
        public void OnPointerDown(PointerEventData eventData)
        {

        }
        public void OnPointerUp(PointerEventData eventData)
        {

        }
        public void OnDrag(PointerEventData eventData)
        {

        }
        public void OnBeginDrag(PointerEventData eventData)
        {

        }
        public void OnEndDrag(PointerEventData eventData)
        {

        }
        public void OnPointerClick(PointerEventData eventData)
        {
            // Clicks are forwarded whether or not the tile is occupied.
            Selector.Current.PointerClick(this, eventData);
        }

        public virtual void BeforeEvent(GridEvent e)
        {

        }

        public virtual void AfterEvent(GridEvent e)
        {

        }

        public virtual void Excute(GridEvent gridEvent_TileEffect, TriggerType triggerType)
        {

        }

        public virtual void Register()
        {

        }

        public virtual void DisRegister()
        {

        }

        /// <summary>
        /// Hook that runs after every Piece assignment, including an assignment of null.
        /// </summary>
        protected virtual void OnPieceChange(Piece oldp, Piece newp)
        {

        }

        public void Full_Img(Action<Sprite> callback)
        {
            callback(this.GetComponent<Image>().sprite);
        }

        /// <summary>
        /// Adds the "HasPiece" refusal reason at this tile's own cell, so mat must span at least
        /// x+1 by y+1 entries.
        /// </summary>
        public virtual void JugeAvailable(AvailableTargetJugement[,] mat)
        {
            if (Piece != null)
            {
                mat[x, y].refuse_raison.Add("HasPiece");
            }
        }
    }
}
