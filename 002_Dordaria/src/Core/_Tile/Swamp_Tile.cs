/*
 * Poisons whatever piece stands on this tile when a battle phase ends. The phase-end event queues
 * a tile effect, and running that effect queues an ability event that gives the occupant Poisoned.
 * A piece that already has Poisoned is skipped at both steps, so standing here neither stacks nor
 * refreshes it.
 */
using Dordaria.Core._Ability;
using Dordaria._GridEvent;

namespace Dordaria.Core._Tile
{
    public class Swamp_Tile : Tile
    {
        public Swamp_Tile() : base()
        {
        }

        public override void Register()
        {
            GridEvent_After_Battle_Phase_End.instance.RegisterAfter(this);
        }

        public override void DisRegister()
        {
            GridEvent_After_Battle_Phase_End.instance.DisregisterAfter(this);
        }

        public override void AfterEvent(GridEvent e)
        {
            if (e is GridEvent_After_Battle_Phase_End)
            {
                GridEvent_After_Battle_Phase_End after_Battle_Phase_End = e as GridEvent_After_Battle_Phase_End;
                if (Piece != null && !Piece.Abilitylist.Exist<Poisoned>())
                {
                    CustomPrint.Q.print(Description.Name + "(" + this.x + "," + this.y + ") 触发效果", CustomPrint.Q.PrintType.information);
                    GridEventManager.instance.EnQueueEvent(new GridEvent_TileEffect
                    {
                        TheTile = this,
                        Parameter_event = after_Battle_Phase_End
                    });
                }
            }
        }

        public override void Excute(GridEvent e, TriggerType triggerType)
        {
            // These conditions repeat those in AfterEvent because the effect runs later from the
            // queue; an occupant that was poisoned or moved away in the meantime is left alone.
            if (e is GridEvent_After_Battle_Phase_End && Piece != null && !Piece.Abilitylist.Exist<Poisoned>())
            {
                GridEventManager.instance.EnQueueEvent(new GridEvent_Add_Ability<Poisoned>
                {
                    parameterX = 1,
                    source = this,
                    ThePiece = Piece
                });
            }
        }
    }
}
