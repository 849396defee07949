/*
 * Tests the GridEventManager's queue and the abilities that listen to its events, each test first
 * starting a fresh level0_11 battle through Start, whose Grid the helpers read. Our pieces are
 * played as cards through the Grid's Gridnetwork (Put), and stage pieces are set down through the
 * AI's Preput (Preput). Events are queued, stacked or interrupted and then run by Settle, so each
 * assertion sees the state once the queue is empty. Tests that register a Listener on the static
 * GridEvent_Damage.instance unregister it in finally, so it hears no later hits.
 */
using System.Collections.Generic;
using System.Linq;
using Dordaria.AI;
using Dordaria.Core;
using Dordaria.Core._Ability;
using Dordaria.NetCommunication;
using Dordaria._GridEvent;
using Dordaria._Selector;
using UnityEngine;
using Xunit;

namespace Dordaria.Tests
{
    // The event queue's listeners and cancelling, and the abilities by the trigger that starts them, in stage level0_11
    // (our hero 5 HP, a hand of five soldiers 2/3; the enemy's skeletal dragon 5/8 at (3,3), which acts first).
    [Collection("Game")]
    public class TriggerTests
    {
        /// <summary>
        /// Set only by Start; every helper reads it, so Start must run before any of them.
        /// </summary>
        Grid g;
        /// <summary>
        /// Reads the cell each time, so once the dragon has left or died this returns whatever
        /// stands at (3,3).
        /// </summary>
        Piece Dragon => g[3, 3];
        static GridEventManager Events => GridEventManager.instance;

        /// <summary>
        /// The assertion fails the test if the Grid and its Game_setting are not both loaded within
        /// the 60 allowed by RunUntil.
        /// </summary>
        void Start()
        {
            Game.Begin("level0_11");
            Assert.True(Player.RunUntil(() => Grid.Current != null && Grid.Current.Game_setting != null, 60));
            g = Grid.Current;
        }

        /// <summary>
        /// Always plays hand card 0 for side 0; target is the object a battle cry acts on. Returns
        /// whatever stands on the cell afterwards.
        /// </summary>
        Piece Put(int x, int y, ISelectableGridObject target = null)
        {
            g.Gn.PutPiece(x, y, 0, 0, target);
            return g[x, y];
        }

        // A piece of the enemy's stage, set down as the stage does.
        Piece Preput(int x, int y, string name)
        {
            ((AIplayer)((GridnetworkLocal)g.Gn).Ai).Preput(x, y, -1, name, 0);
            // Settles at once, so the events the placement queued have run before the piece is
            // read back.
            Events.Settle();
            return g[x, y];
        }

        /// <summary>
        /// Builds a physical hit without queuing it, so a caller can choose between EnQueueEvent
        /// and StackEvent.
        /// </summary>
        static GridEvent_Damage Damage(Piece victim, int damage, IDamageSource source) =>
            new GridEvent_Damage { Victim = victim, source = source, Damage = damage, Damage_Types = new List<DamageType> { DamageType.physic } };

        static void Hit(Piece victim, int damage, IDamageSource source)
        {
            Events.EnQueueEvent(Damage(victim, damage, source));
            Events.Settle();
        }

        /// <summary>
        /// The dragon acts first in the battle that follows, so a soldier at (2,2) takes its 5.
        /// </summary>
        void EndTurn() => g.Gn.Endturn(1, g.Nbturn);

        // Listens as an ability does: notes the phase and the victim's HP it saw, and cancels or throws when told to.
        class Listener : IGridEventListener
        {
            /// <summary>
            /// Each entry is the trigger type and the victim's HP at that moment, e.g. "Before 3"
            /// for an unhurt soldier.
            /// </summary>
            public List<string> Seen = new List<string>();
            public bool Cancel, Throw;
            /// <summary>
            /// Casts to GridEvent_Damage, so it must be registered only on damage events. It
            /// records before cancelling or throwing, so Seen keeps the entry even when this
            /// listener fails.
            /// </summary>
            public void BeforeEvent(GridEvent e)
            {
                Seen.Add(e.triggerType + " " + ((GridEvent_Damage)e).Victim.Current_HP);
                if (Cancel) e.successful = false;
                if (Throw) throw new System.InvalidOperationException("listener failed");
            }
            /// <summary>
            /// Runs once the damage is applied: a hit of 1 on a 3 HP soldier records "After 2".
            /// </summary>
            public void AfterEvent(GridEvent e)
            {
                Seen.Add(e.triggerType + " " + ((GridEvent_Damage)e).Victim.Current_HP);
                if (Throw) throw new System.InvalidOperationException("listener failed");
            }
        }

        // ---- the event queue ----

        [Fact]
        public void BeforeListenersRunBeforeTheActionAfterListenersAfterItAndACancelledEventRunsNeither()
        {
            Start();
            var soldier = Put(0, 0);
            var l = new Listener();
            // One listener on both sides, hence two entries per uncancelled hit.
            GridEvent_Damage.instance.RegisterBefore(l);
            GridEvent_Damage.instance.RegisterAfter(l);
            try
            {
                Hit(soldier, 1, Dragon);
                Assert.Equal(new[] { "Before 3", "After 2" }, l.Seen);

                l.Seen.Clear();
                // Setting successful to false in the before listener cancels the hit: HP stays 2
                // and no After entry is recorded.
                l.Cancel = true;
                Hit(soldier, 1, Dragon);
                Assert.Equal(2, soldier.Current_HP);
                Assert.Equal(new[] { "Before 2" }, l.Seen);
            }
            finally
            {
                // Unregistered in finally, so a failed assertion does not leave the listener
                // hearing other tests' hits.
                GridEvent_Damage.instance.DisregisterBefore(l);
                GridEvent_Damage.instance.DisregisterAfter(l);
            }
            l.Seen.Clear();
            // The hit still lands (2 to 1), but the unregistered listener records nothing.
            Hit(soldier, 1, Dragon);
            Assert.Empty(l.Seen);
            Assert.Equal(1, soldier.Current_HP);
        }

        [Fact]
        public void AListenerThatThrowsIsLoggedAndTheListenersAfterItStillRun()
        {
            Start();
            var soldier = Put(0, 0);
            var failing = new Listener { Throw = true };
            var l = new Listener();
            // failing is registered first, so l runs after a listener that throws.
            foreach (var x in new[] { failing, l })
            {
                GridEvent_Damage.instance.RegisterBefore(x);
                GridEvent_Damage.instance.RegisterAfter(x);
            }
            List<string> errors;
            try
            {
                // Game.Errors gathers the errors logged while the hit runs.
                errors = Game.Errors(() => Hit(soldier, 1, Dragon));
            }
            finally
            {
                foreach (var x in new[] { failing, l })
                {
                    GridEvent_Damage.instance.DisregisterBefore(x);
                    GridEvent_Damage.instance.DisregisterAfter(x);
                }
            }
            Assert.Equal(new[] { "Before 3", "After 2" }, l.Seen);
            // Two errors, one from each side of the hit, while l still saw both.
            Assert.Equal(2, errors.Count(e => e.Contains("listener failed")));
        }

        [Fact]
        public void AStackedEventRunsBeforeTheQueuedOnesAndAnInterruptDropsThemAll()
        {
            Start();
            var soldier = Put(0, 0);
            Events.EnQueueEvent(new GridEvent_Heal { Target = soldier, source = g.GetTile(0, 0), Value = 2 });
            // The stacked damage runs ahead of the queued heal: 3 to 1, then healed by 2 to 3.
            Events.StackEvent(Damage(soldier, 2, Dragon));
            Events.Settle();
            Assert.Equal(3, soldier.Current_HP);                 // hit to 1, then healed; in queue order the heal stops at max HP

            Events.EnQueueEvent(Damage(soldier, 2, Dragon));
            // Interrupt drops the queued damage before Settle can run it, so HP stays 3.
            Events.Interrupt();
            Events.Settle();
            Assert.Equal(3, soldier.Current_HP);
        }

        // ---- abilities by their trigger ----

        [Fact]
        public void ABattleCryActsOnTheTargetChosenWhenThePieceIsPlayed()
        {
            Start();
            var ally = Put(0, 0);
            ((Piece)g.Hand.All_Card[0]).Abilitylist.Add<Bless>();      // battle cry: the target gets +1/+1
            // The blessed card is the next one Put plays; ally is passed as its chosen target.
            var blesser = Put(1, 0, ally);
            Assert.Equal(3, ally.Current_Attack);
            Assert.Equal(4, ally.Current_HP);
            Assert.Equal(4, ally.Current_Max_Hp);
            Assert.Equal(2, blesser.Current_Attack);
            // Five cards less the two played.
            Assert.Equal(3, g.Hand.Current_Number);
        }

        [Fact]
        public void ALastWordRunsOnceForEachLastWordOfTheDeathAndNotWhenEliteCancelsTheDeath()
        {
            Start();
            var a = Put(0, 0);
            a.Abilitylist.Add<Blood_Pact>();                      // last word: 1 damage to our own hero
            // 3 damage kills the 3 HP soldier, and its last word takes our hero from 5 to 4.
            Hit(a, 3, Dragon);
            Assert.Equal(CardState.Graveyard, a.Current_Postion);
            Assert.Equal(4, g.Hero.Current_HP);

            var b = Put(1, 0);
            b.Abilitylist.Add<Blood_Pact>();
            // LastWord = 2 runs Blood_Pact twice: 4 to 2.
            Events.EnQueueEvent(new GridEvent_Death { Victim = b, source = Dragon, LastWord = 2 });
            Events.Settle();
            Assert.Null(g[1, 0]);
            Assert.Equal(2, g.Hero.Current_HP);

            var c = Put(2, 0);
            c.Abilitylist.Add<Blood_Pact>();
            c.Abilitylist.Add<Elite>();                           // no death while HP is above 0
            // A death with no damage: Elite keeps c, whose HP is still 3, on the board.
            Events.EnQueueEvent(new GridEvent_Death { Victim = c, source = Dragon });
            Events.Settle();
            Assert.Same(c, g[2, 0]);
            Assert.Equal(2, g.Hero.Current_HP);
            // At 0 HP the death goes through and its one last word takes the hero from 2 to 1.
            Hit(c, 3, Dragon);
            Assert.Equal(CardState.Graveyard, c.Current_Postion);
            Assert.Equal(1, g.Hero.Current_HP);
        }

        [Fact]
        public void ATurnStartAbilityActsBeforeTheBattleAndItsTemporaryGainEndsWithTheTurn()
        {
            Start();
            var lancer = Preput(3, 1, "lancer");                 // reaches the dragon, out of its reach
            lancer.Abilitylist.Add<Focus>();                      // turn start: +1 attack for this turn
            EndTurn();
            // 8 to 5: the lancer hit for 3, its 2 plus Focus's 1.
            Assert.Equal(5, Dragon.Current_HP);
            Assert.Equal(2, lancer.Current_Attack);
            // The gain is removed at the turn end, leaving attack 2.
            Assert.False(lancer.Abilitylist.Exist<Buff_AttackUP>());
        }

        [Fact]
        public void AnExtraActionComesBackAtEachTurnStart()
        {
            Start();
            var dragon = Dragon;
            var lancer = Preput(3, 1, "lancer");
            lancer.Abilitylist.Add<Mutiple_Attack>();             // one more action each turn
            EndTurn();
            // Two actions at attack 2: 8 to 4.
            Assert.Equal(4, dragon.Current_HP);
            // The next turn gives both actions back: 4 to 0, and the stage ends by throwing
            // Game_Over.
            Assert.Throws<Game_Over>(() => g.Gn.Endturn(0, g.Nbturn));   // the dragon's death wins the stage
            Assert.Equal(CardState.Graveyard, dragon.Current_Postion);
        }

        [Fact]
        public void APhaseStartListenerSummonsFromTheHandAndAStunnedPieceLosesItsAction()
        {
            Start();
            var soldier = Put(2, 2);
            Dragon.Abilitylist.Add<Stunned>();
            var card = (Piece)g.Hand.All_Card[0];
            card.Abilitylist.Add<Auto_Summon>();                 // at the battle phase's start: from our hand to an empty tile
            EndTurn();
            // Five, less the played soldier, less the auto-summoned card.
            Assert.Equal(3, g.Hand.Current_Number);
            Assert.Equal(CardState.Grid, card.Current_Postion);
            // The summoned piece may stand on any empty tile, so it is looked up by its own
            // coordinates.
            Assert.Same(card, g[card.X, card.Y]);
            Assert.Same(soldier, g[2, 2]);
            // The stunned dragon lost its action, so the soldier beside it keeps its 3 HP.
            Assert.Equal(3, soldier.Current_HP);
        }

        [Fact]
        public void AnAutoSummonOnAFullGridLeavesThePieceInTheHand()
        {
            Start();
            var card = (Piece)g.Hand.All_Card[0];
            var summon = card.Abilitylist.Add<Auto_Summon>();
            // Fills every empty tile, then runs Auto_Summon directly with a new phase start event,
            // leaving it no tile to summon onto.
            foreach (var tile in g.Empty_Tile)
                Preput(tile.Coordinate.x, tile.Coordinate.y, "lancer");
            summon.Excute(new GridEvent_Battle_Phase_Start());
            Events.Settle();
            Assert.Contains(card, g.Hand.All_Card);
        }

        [Fact]
        public void ATurnEndAbilityHurtsOnlyAPieceThatDidNotAttack()
        {
            Start();
            var idle = Put(0, 0);
            var lancer = Preput(3, 1, "lancer");
            idle.Abilitylist.Add<Blood_Thirsty>();                // turn end: 1 damage if it did not attack
            lancer.Abilitylist.Add<Blood_Thirsty>();
            EndTurn();
            // The idle soldier takes 1 (3 to 2); the lancer attacked the dragon (8 to 6) and is
            // spared.
            Assert.Equal(2, idle.Current_HP);
            Assert.Equal(lancer.Current_Max_Hp, lancer.Current_HP);
            Assert.Equal(6, Dragon.Current_HP);
        }

        [Fact]
        public void ABeforeListenerLowersAPiecesDamageAndAnAfterListenerCountersTheAttack()
        {
            Start();
            var soldier = Put(2, 2);
            soldier.Abilitylist.Add<Guard>(3);                    // 3 less from a piece
            soldier.Abilitylist.Add<Counter_Attack>();
            EndTurn();
            // The dragon hits for 5 - 3; the soldier strikes back, then acts: 2 + 2.
            Assert.Equal(1, soldier.Current_HP);
            Assert.Equal(4, Dragon.Current_HP);

            Hit(soldier, 1, g.GetTile(0, 0));                     // not from a piece: in full
            // At 1 HP, the full 1 damage from a tile kills the soldier, as Guard does not lower
            // it.
            Assert.Equal(CardState.Graveyard, soldier.Current_Postion);
        }
    }
}
