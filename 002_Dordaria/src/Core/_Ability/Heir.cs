/*
 * Heir acts when GridEvent_Death names its own piece. It creates a new piece from parameterT on
 * the same side and queues its entry at the dead piece's coordinate.
 */
using Dordaria._GridEvent;
using UnityEngine;

//遗产：此格死亡后，在原位置召唤一个指定的眷属
namespace Dordaria.Core._Ability
{
    public class Heir : Ability
    {
        public Heir() { }
        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Death)
            {
                GridEvent_Death _e = e as GridEvent_Death;
                if (_e.Victim == Me)
                {
                    CustomPrint.Q.print(Me.Piecename+"("+Me.X+","+Me.Y+")结算<"+AbilityName+"> 召唤"+ParameterT.Piece_Name_Depend_On_Language);

                    GridEventManager manager=GridEventManager.instance;
                    GridEvent_Piece_Enter_Grid event_ = new GridEvent_Piece_Enter_Grid();
                    // The piece object is created as soon as Excute runs, but it only enters the
                    // grid when the queued event resolves.
                    event_.ThePiece = Piece.Create_Piece(parameterT,Me.Side);
                    event_.Side = Me.Side;
                    // The coordinate is read from the victim, so the new piece takes the dead
                    // piece's place.
                    event_.Coordinates = _e.Victim.Coordinate;
                    event_.source = this;
                    manager.EnQueueEvent(event_);
                }
            }
        }
    }
}
