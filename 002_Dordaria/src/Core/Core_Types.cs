using System;
using System.Collections.Generic;

namespace Dordaria.Core
{
    /// <summary>What Hand, Deck and Graveyard share: a side's ordered pile of cards.</summary>
    public interface ICard_Storage
    {
        int Side { get; set; }
        Card Add_Card(Card card);
        Card Get_Card(int index = 0, bool peek = false);
        void Remove(Card card);
        int Current_Number { get; }
        List<Card> All_Card { get; }
        List<Card> this[Predicate<Card> predicate] { get; }
        IntPair Inpair_ID { get; }
        void Shuffle();
        event Action<int, int> Current_Number_Listener;
    }

    public enum Attacktypes { square, range2, range23, through2, throughinf, wholemap, rangeinf2 }

    /// <summary>Where a card is; Grid (on the board) is 0.</summary>
    public enum CardState { Grid, Hand, Deck, Graveyard }

    public enum PieceTag { Unknown, Human, Doll, Beast, Giant, Elf, Fairy, Undead, Aquarium, Dragon, Angel, Demon, Elemental, Knight, Ranger, Mage, Supp, Mech, Maid, Commander, Spy, Assassin, Neutral }

    public enum SideColor { blue, red }

    public enum TargetType { none, enemy, ally, tile, piece, any }
}
