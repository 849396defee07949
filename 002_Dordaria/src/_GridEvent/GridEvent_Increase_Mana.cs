/*
 * Adds mana to one side when executed. The amount and maximum go to the current grid's own mana
 * when side equals Grid.Current.Side, and to the enemy's mana otherwise. The listener lists and
 * the instance field are static, so every object of this type shares them.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Dordaria.Core;

namespace Dordaria._GridEvent
{
	public class GridEvent_Increase_Mana : GridEvent
	{
	    public override List<IGridEventListener> GetBefore()
	    {
	    	return GridEvent_Increase_Mana.Lbefore;
	    }
	    public override List<IGridEventListener> GetAfter()
	    {
	    	return GridEvent_Increase_Mana.Lafter;
	    }
	    private static List<IGridEventListener> Lbefore             = new List<IGridEventListener>();
	    private static List<IGridEventListener> Lafter              = new List<IGridEventListener>();
	    public static GridEvent_Increase_Mana instance = new GridEvent_Increase_Mana();


		public int side;
		public int quantity;
		/// <summary>
		/// Passed with quantity to IncreaseMana or IncreaseEnemyMana; neither value is checked
		/// here.
		/// </summary>
		public int quantity_max;
		
		public event Action<GridEvent_Increase_Mana> Callback;

	
	    public override string ToString()
	    {
	    	string result = "";
	    	result       += "side="           + side          + "\n";
	    	result       += "quantity="       + quantity      + "\n";
	    	result       += "quantity_max="   + quantity_max  + "\n";

	    	return result;
	    }
	
	    protected override void RealExcute ()
	    {
			TriggerBefore();
			// The mana change and the after-listeners run only if successful is true once
			// TriggerBefore returns; Callback still fires either way.
			if (successful)
			{
				if (side == Grid.Current.Side)
					Grid.Current.IncreaseMana(quantity, quantity_max);
				else
					Grid.Current.IncreaseEnemyMana(quantity, quantity_max);
				
				TriggerAfter();
			}
			if (Callback != null) Callback(this);
	    }
    }
}
