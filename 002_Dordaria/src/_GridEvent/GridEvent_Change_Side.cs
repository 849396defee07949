/*
 * Flips a piece to the other side when executed, then queues a colour change on the current grid:
 * blue if the piece now shares Grid.Current.Side, red otherwise. The before and after listener
 * lists are static, so every instance of this event shares them.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Dordaria.Core;

namespace Dordaria._GridEvent
{
	public class GridEvent_Change_Side : GridEvent
	{
	    public override List<IGridEventListener> GetBefore()
	    {
	    	return GridEvent_Change_Side.Lbefore;
	    }
	    public override List<IGridEventListener> GetAfter()
	    {
	    	return GridEvent_Change_Side.Lafter;
	    }
	    private static List<IGridEventListener> Lbefore             = new List<IGridEventListener>();
	    private static List<IGridEventListener> Lafter              = new List<IGridEventListener>();
	    public static GridEvent_Change_Side instance            = new GridEvent_Change_Side();
		

		public Piece ThePiece;

		public event Action<GridEvent_Change_Side> Callback;


	    public override string ToString()
	    {
	    	string result = "";
			result       += "ThePiece="           + ((ThePiece!=null)?"{"+ThePiece+"}":"null")           + "\n";

	    	return result;
	    }
	
	    protected override void RealExcute ()
	    {
	    	TriggerBefore();
	    	if (successful)
	    	{
	    		// For sides 0 and 1 this swaps them: 0 becomes 1 and 1 becomes 0.
	    		ThePiece.Side = 1 - ThePiece.Side;
	    		if (ThePiece.Side == Grid.Current.Side)
	    			Grid.Current.Perfo.Add(ThePiece.PChangeSide(SideColor.blue));
	    		else
	    			Grid.Current.Perfo.Add(ThePiece.PChangeSide(SideColor.red));
	    		
	    		TriggerAfter();
	    	}
	    	// Callback runs whether or not the flip happened, and receives this event so the
	    	// handler can read ThePiece.
	    	if (Callback != null) Callback(this);
	    }
    }
}
