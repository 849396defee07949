using System.Collections.Generic;
using System.Linq;
using Dordaria.AI;
using Dordaria.Core;
using Dordaria.Core._Ability;
using Dordaria.Core._Spell;
using Dordaria.Core._Tile;
using Dordaria.NetCommunication;
using Dordaria._GridEvent;
using UnityEngine;
using Xunit;
using Move = Dordaria._GridEvent.GridEvent_Piece_Move.MoveInfo;

namespace Dordaria.Tests
{
    // The battle's rules, driven as the program joins them: a stage scene started from the beginning, then the
    // Grid's own requests (through its Gridnetwork), the stage's Preput, and the events the abilities, spells,
    // skills and tiles queue, settled by the GridEventManager. Stage level0_11: our hero Gurland (5 HP, skill
    // Reinforce) with a hand of five soldiers; the enemy's skeletal dragon (5/8) at (3,3).
    [Collection("Game")]
    public class RulesTests
    {
        Grid g;
        Piece Dragon => g[3, 3];

        void Start(string stage = "level0_11")
        {
            Game.Begin(stage);
            Assert.True(Player.RunUntil(() => Grid.Current != null && Grid.Current.Game_setting != null, 60));
            g = Grid.Current;
        }

        static void Settle() => GridEventManager.instance.Settle();

        // Plays the hand's card n at (x, y) for our side.
        Piece Put(int x, int y, int n = 0)
        {
            g.Gn.PutPiece(x, y, n, 0);
            return g[x, y];
        }

        static void Hit(Piece victim, int damage, IDamageSource source, params DamageType[] types)
        {
            GridEventManager.instance.EnQueueEvent(new GridEvent_Damage { Victim = victim, source = source, Damage = damage, Damage_Types = types.ToList() });
            Settle();
        }

        void Transform(int x, int y, string tile)
        {
            GridEventManager.instance.EnQueueEvent(new GridEvent_Tile_Transformation { TheTile = g.GetTile(x, y), TileType = tile });
            Settle();
        }

        void EndTurn(int next) => g.Gn.Endturn(next, g.Nbturn);

        // ---- the job: a piece played from the hand, a battle phase, death ----

        [Fact]
        public void APlayedPieceStandsOnTheBoardAndDiesToTheEnemysAttackAtTheTurnEnd()
        {
            Start();
            var soldier = Put(2, 2);
            Assert.Equal("soldier", soldier.Piecename);
            Assert.Equal(4, g.Hand.Current_Number);
            Assert.Equal(new IntPair(2, 2), soldier.Coordinate);

            EndTurn(1);
            // The dragon acts first and hits its only neighbour for 5: the soldier (3 HP) goes to our graveyard.
            Assert.Null(g[2, 2]);
            Assert.Equal(CardState.Graveyard, soldier.Current_Postion);
            Assert.Equal(1, g.Grave.Current_Number);
            Assert.Equal(8, Dragon.Current_HP);
            // Only the dragon is left to hit a hero: ours.
            Assert.Equal(4, g.Hero.Current_HP);
            Assert.Equal(30, g.Ehero.Current_HP);
            Assert.Equal(1, g.Current_acting_side);
        }

        [Fact]
        public void DamageTypesAreChangedByTheVictimsTileAndHealStopsAtMaxHp()
        {
            Start();
            var soldier = Put(0, 0);
            Transform(0, 0, Tile.River);
            Assert.IsType<River_Tile>(g.GetTile(0, 0));
            Assert.Same(soldier, g[0, 0]);
            Assert.True(soldier.Abilitylist.Exist<Slow>());           // a river slows the piece that enters it

            Hit(soldier, 2, Dragon, DamageType.magic, DamageType.fire); // fire loses 1 on a river
            Assert.Equal(2, soldier.Current_HP);
            Hit(soldier, 0, Dragon, DamageType.Lightning);              // lightning gains 1
            Assert.Equal(1, soldier.Current_HP);

            GridEventManager.instance.EnQueueEvent(new GridEvent_Heal { Target = soldier, source = g.GetTile(0, 0), Value = 5 });
            Settle();
            Assert.Equal(3, soldier.Current_HP);

            Hit(soldier, 3, Dragon, DamageType.physic);
            Assert.Null(g[0, 0]);
            Assert.Equal(CardState.Graveyard, soldier.Current_Postion);
        }

        [Fact]
        public void AttackRangesHaveTheirShapesAndAPieceHitsOnlyWhatItsOwnRangeReaches()
        {
            Start();
            int Cells(Attacktypes t, int x, int y) => ((List<IntPair>)Piece.Calculateattackrange(t, x, y)).Count;
            Assert.Equal(3, Cells(Attacktypes.square, 0, 0));
            Assert.Equal(8, Cells(Attacktypes.square, 3, 3));
            Assert.Equal(16, Cells(Attacktypes.range2, 3, 3));
            Assert.Equal(40, Cells(Attacktypes.range23, 3, 3));
            Assert.Equal(24, Cells(Attacktypes.rangeinf2, 3, 3));
            Assert.Equal(48, Cells(Attacktypes.wholemap, 3, 3));
            var through = Piece.Calculateattackrange(Attacktypes.through2, 3, 3);
            Assert.Equal(4, through.Count);
            Assert.Equal(new[] { new IntPair(2, 3), new IntPair(1, 3) }, through[0]);
            Assert.Equal(2, Piece.Calculateattackrange(Attacktypes.throughinf, 0, 0).Count);
            Assert.Equal(6, Piece.Calculateattackrange(Attacktypes.throughinf, 0, 0)[0].Count);

            var ai = (AIplayer)((GridnetworkLocal)g.Gn).Ai;
            ai.Preput(3, 1, -1, "lancer", 0);                         // a line of two: reaches the dragon at (3,3)
            ai.Preput(5, 5, -1, "soldier", 0);                        // the square around it: does not
            Settle();
            Assert.True(g[3, 1].IsInMyRange(Dragon));
            Assert.False(g[5, 5].IsInMyRange(Dragon));
            EndTurn(1);
            Assert.Equal(6, Dragon.Current_HP);
            Assert.Equal(28, g.Ehero.Current_HP);
        }

        [Fact]
        public void AMoveIntoAPieceThatStaysFailsAndSoDoesTheMoveBehindIt()
        {
            Start();
            var a = Put(0, 0);
            var b = Put(1, 0);
            var c = Put(2, 0);
            // As Ram pushes: b one step on (into c, who stays), a into b's cell.
            GridEvent_Piece_Move Push(Piece target, Piece me) => new GridEvent_Piece_Move
            {
                moveInfo = new List<Move>
                {
                    new Move { ThePiece = target, coordinate = new IntPair(1, 0), moveType = Move.MoveType.relative },
                    new Move { ThePiece = me, coordinate = new IntPair(1, 0), moveType = Move.MoveType.relative },
                }
            };
            GridEventManager.instance.EnQueueEvent(Push(b, a));
            Settle();
            Assert.Same(a, g[0, 0]);
            Assert.Same(b, g[1, 0]);
            Assert.Same(c, g[2, 0]);

            // c pushed along the free row: both move, b into the cell c left.
            GridEventManager.instance.EnQueueEvent(Push(c, b));
            Settle();
            Assert.Same(a, g[0, 0]);
            Assert.Null(g[1, 0]);
            Assert.Same(b, g[2, 0]);
            Assert.Same(c, g[3, 0]);
            Assert.Equal(new IntPair(3, 0), c.Coordinate);
            Assert.Same(g.GetTile(3, 0), c.Tile);

            // Off the board, and two pieces wanting one cell: none of them moves.
            GridEventManager.instance.EnQueueEvent(new GridEvent_Piece_Move { moveInfo = new List<Move>
            {
                new Move { ThePiece = a, coordinate = new IntPair(-1, 0), moveType = Move.MoveType.absolute },
                new Move { ThePiece = b, coordinate = new IntPair(4, 4), moveType = Move.MoveType.absolute },
                new Move { ThePiece = c, coordinate = new IntPair(4, 4), moveType = Move.MoveType.absolute },
            } });
            Settle();
            Assert.Same(a, g[0, 0]);
            Assert.Same(b, g[2, 0]);
            Assert.Same(c, g[3, 0]);
            Assert.Null(g[4, 4]);
        }

        [Fact]
        public void TileEffectsRunInThePhaseTheyWereCreatedFor()
        {
            Start();
            // Forest, after the damage: a fire hit of 3 or more sets it burning. The spell is cast as the Grid casts.
            Transform(3, 3, Tile.Forest);
            var soldier = Put(0, 0);
            g.Hand.Add_Card(Spell.Create_Spell("fireball", 0));
            g.Gn.CastSpellOnTarget(4, Dragon, 0, -1, -1);
            Assert.Equal(3, Dragon.Current_HP);
            Assert.IsType<Burning_Forest_Tile>(g.GetTile(3, 3));
            Assert.Equal(1, g.Grave.Current_Number);

            // Fortress, before the damage: 1 less.
            Transform(0, 0, Tile.Fortress);
            Hit(soldier, 3, Dragon, DamageType.physic);
            Assert.Equal(1, soldier.Current_HP);

            // Trap hole, queued after the damage: it gives way to an abyss, which swallows the piece.
            var other = Put(6, 6);
            Transform(6, 6, Tile.Trap_Hole);
            Hit(other, 1, Dragon, DamageType.physic);
            Assert.IsType<Abyss_Tile>(g.GetTile(6, 6));
            Assert.Equal(CardState.Graveyard, other.Current_Postion);
        }

        [Fact]
        public void ASpellOnATargetGoesToTheGraveyardAndElectraStrikesAtTheNextBattlePhase()
        {
            Start();
            Put(0, 0);
            g.Hand.Add_Card(Spell.Create_Spell("electra", 0));
            g.Gn.CastSpellOnTarget(4, Dragon, 0, -1, -1);
            Assert.Equal(4, g.Hand.Current_Number);
            Assert.Equal(1, g.Grave.Current_Number);
            Assert.Equal(8, Dragon.Current_HP);
            EndTurn(1);
            Assert.Equal(5, Dragon.Current_HP);
        }

        [Fact]
        public void TheHerosSkillReinforceSummonsARecruitOnTheTileForItsCost()
        {
            Start();
            var skill = g.Hero.Skills.Skills[0];
            int mana = g.Count_Mana(0);
            GridEvent_Use_Skill used = null;
            g.Gn.SkillOnTarget(skill.SkillToInt, g.GetTile(0, 0), 0, e => used = e);
            Assert.True(used.successful);
            Assert.Equal("recuit", g[0, 0].Piecename);
            Assert.Equal(0, g[0, 0].Side);
            Assert.Equal(mana - skill.Cost, g.Count_Mana(0));
        }

        [Fact]
        public void TheMagicCircleSummonsADragonForTheSideHoldingAllFourPoints()
        {
            Start();
            TileMap.LoadTileMap(TileMap.Magic_Circle, g.transform);
            foreach (var (x, y) in new[] { (3, 5), (3, 1), (1, 3), (5, 3) })
                Put(x, y);
            EndTurn(1);
            EndTurn(0);
            Assert.Equal(1, g.All_Pieces_Sorted_By_Order.Count(p => p.Piecename == "skeletal_dragon"));
            EndTurn(1);
            var ours = g.All_Pieces_Sorted_By_Order.Where(p => p.Piecename == "skeletal_dragon" && p.Side == 0).ToList();
            Assert.Single(ours);
            Assert.True(System.Math.Abs(ours[0].X - 3) <= 1 && System.Math.Abs(ours[0].Y - 3) <= 1);
        }

        // A shuffle reorders the deck in place and keeps every card, whatever the random draws are.
        [Fact]
        public void AShuffleOfAFullDeckKeepsEveryCard()
        {
            Start();
            while (g.Deck.Current_Number < 30)
                g.Deck.Add_Card(Piece.Create_Piece("soldier", 0));
            var cards = g.Deck.All_Card.ToHashSet();
            for (int seed = 0; seed < 300; seed++)
            {
                Rand.Current.Fill(seed);
                g.Deck.Shuffle();
                Assert.True(cards.SetEquals(g.Deck.All_Card) && g.Deck.Current_Number == 30);
            }
        }

        // ---- slips of the rules mended: a drawn card removed twice, the hero's max HP without its listener, Flying,
        // Sleeping, Summon and Miracle_trial ----

        [Fact]
        public void ADrawnCardLeavesTheDeckOnce()
        {
            Start();
            Put(0, 0);
            var top = (Piece)g.Deck.All_Card[0];
            top.Abilitylist.Add<Strengthen>();                        // leaving our deck: attack +1
            int deck = g.Deck.Current_Number;
            g.Gn.DrawCardManually(0);
            Assert.Equal(deck - 1, g.Deck.Current_Number);
            Assert.Same(top, g.Hand.All_Card.Last());
            Assert.Equal(3, top.Current_Attack);
        }

        [Fact]
        public void ChangingOnlyTheHerosMaxHpUpdatesItsHpText()
        {
            Start();
            Assert.True(Player.RunUntil(() => g.Ui.hptext.text == "5 / 30", 30));
            g.Hero.MoinsHp(0, 10);
            Assert.True(Player.RunUntil(() => g.Ui.hptext.text == "5 / 20", 30));
        }

        [Fact]
        public void FlyingCancelsTheLavasEffects()
        {
            Start();
            var flying = Put(0, 0);
            var walking = Put(0, 2);
            flying.Abilitylist.Add<Flying>();
            Transform(0, 0, Tile.Lava);
            Transform(0, 2, Tile.Lava);
            Hit(flying, 1, Dragon, DamageType.fire);
            Hit(walking, 1, Dragon, DamageType.fire);
            Assert.Equal(2, flying.Current_HP);
            Assert.Equal(CardState.Graveyard, walking.Current_Postion);
        }

        [Fact]
        public void DamageWakesASleepingPiece()
        {
            Start();
            var soldier = Put(0, 0);
            soldier.Abilitylist.Add<Sleeping>();
            Hit(soldier, 1, Dragon, DamageType.physic);
            Assert.Equal(2, soldier.Current_HP);
            Assert.False(soldier.Abilitylist.Exist<Sleeping>());
        }

        [Fact]
        public void SummonTakesTheSummonedCardOutOfTheHand()
        {
            Start();
            ((Piece)g.Hand.All_Card[0]).Abilitylist.Add<Summon>();    // battle cry: a random piece of our hand beside it
            Put(0, 0);
            Assert.Equal(3, g.Hand.Current_Number);
            var ours = g.All_Pieces_Sorted_By_Order.Where(p => p.Side == 0).ToList();
            Assert.Equal(2, ours.Count);
            Assert.All(ours, p => Assert.Equal(CardState.Grid, p.Current_Postion));
            Assert.DoesNotContain(g.Hand.All_Card, c => ours.Contains(c as Piece));
        }

        [Fact]
        public void MiracleTrialEnteringTheHandHealsItsOwnersHero()
        {
            Start();
            Put(0, 0);
            var miracle = Spell.Create_Spell("miracle_trial", 0);
            g.Hand.Add_Card(miracle);
            Settle();
            Assert.Equal(7, g.Hero.Current_HP);                      // 1 more max HP, healed by 1 and by the 1 more
            Assert.Equal(31, g.Hero.Current_Max_Hp);
            Assert.Equal(30, g.Ehero.Current_HP);
            Assert.Equal(CardState.Graveyard, miracle.Current_Postion);
            Assert.Equal(4, g.Hand.Current_Number);
        }
    }
}
