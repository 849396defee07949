/*
 * Spends mana for one side when executed: the grid's own mana if side equals Grid.Current.Side,
 * the enemy's otherwise. The listener lists are static and shared by all instances of this type.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Dordaria.Core;

namespace Dordaria._GridEvent
{
	public class GridEvent_Use_Mana : GridEvent
	{
	    public override List<IGridEventListener> GetBefore()
	    {
	    	return GridEvent_Use_Mana.Lbefore;
	    }
	    public override List<IGridEventListener> GetAfter()
	    {
	    	return GridEvent_Use_Mana.Lafter;
	    }
	    private static List<IGridEventListener> Lbefore             = new List<IGridEventListener>();
	    private static List<IGridEventListener> Lafter              = new List<IGridEventListener>();
	    public static GridEvent_Use_Mana instance = new GridEvent_Use_Mana();
	
	
		/// <summary>
		/// Only compared for equality with Grid.Current.Side, so any other value counts as the
		/// enemy.
		/// </summary>
		public int side;
		public int quantity;

		public event Action<GridEvent_Use_Mana> Callback;
	
	    public override string ToString()
	    {
	    	string result = "";
	    	result       += "side="      + side      + "\n";
	    	result       += "quantity="  + quantity  + "\n";

	    	return result;
	    }
	
	    protected override void RealExcute ()
	    {
	    	TriggerBefore();
	    	// Nothing is spent and the after-listeners are skipped unless successful holds once
	    	// TriggerBefore returns; Callback still fires.
	    	if (successful)
	    	{
	    		if (side == Grid.Current.Side)
	    			Grid.Current.UseMana(quantity);
	    		else
	    			Grid.Current.UseEnemyMana(quantity);

	    		TriggerAfter();
	    	}
	    	if (Callback != null) Callback(this);
	    }
    }
}
