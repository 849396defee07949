/*
 * Ties this piece's HP to the HP of its side's hero. OnAdd copies the hero's HP onto the piece.
 * Register subscribes a handler on each side: a change to the hero's HP is copied to this piece,
 * and a change to this piece's HP is copied to the hero.
 */
using Dordaria._GridEvent;

namespace Dordaria.Core._Ability
{
    public class Player_Piece : Ability
    {
        public Player_Piece()
        {

        }

        public override void OnAdd()
        {
            Me.Current_HP = Grid.Current.GetHero_By_Side(Me.Side).Current_HP;
        }
        public override void Register()
        {
            // Without a current grid there is no hero to link, so nothing is subscribed.
            if (Grid.Current == null) return;
            Grid.Current.GetHero_By_Side(Me.Side).Current_HP_Event += OnHeroHPChange;
            Me.Current_HP_Listener += OnMyHPChange;
        }

        public override void Disregister()
        {
            if (Grid.Current == null) return;
            Grid.Current.GetHero_By_Side(Me.Side).Current_HP_Event -= OnHeroHPChange;
            Me.Current_HP_Listener -= OnMyHPChange;
        }

        public void OnHeroHPChange(int newhp)
        {
            Me.Current_HP = newhp;
        }
        public void OnMyHPChange(int old, int newhp)
        {
            // Writes this piece's current HP to the hero, not just the newhp argument.
            Grid.Current.GetHero_By_Side(Me.Side).Current_HP = Me.Current_HP;
        }
    }
}
