/*
 * Debug panel that lets a tester add a chosen piece or spell card to the current hand, add mana,
 * and force a win or loss. Start fills the piece and spell dropdowns from the card-name table,
 * splitting entries by the first character of each card id. Filter rebuilds the same lists,
 * keeping only names that contain the search text. UpdateOption shows the panel chosen in the
 * option dropdown, and Apply reads that same dropdown to decide which kind of card to create.
 * Every action goes through Grid.Current, so a grid must exist when these handlers run.
 */
using System.Collections.Generic;
using UnityEngine;
using Dordaria.Core;
using UnityEngine.UI;
using Dordaria._GridEvent;

namespace Dordaria.BetaOnly
{
    public class GridDebuger : MonoBehaviour
    {
        /// <summary>
        /// Its index picks both the panel in optionObject that is shown and the branch Apply takes:
        /// 0 creates a piece, 1 a spell.
        /// </summary>
        [SerializeField]
        Dropdown option;
        /// <summary>
        /// Indexed by option.value, so it needs at least as many entries as the option dropdown has
        /// choices.
        /// </summary>
        [SerializeField]
        List<GameObject> optionObject;
        [Space]
        [SerializeField]
        InputField inputX;
        [SerializeField]
        InputField inputY;
        [SerializeField]
        Slider sliderx;
        [SerializeField]
        Slider slidery;
        [Space]
        [SerializeField]
        Dropdown pieces;
        [SerializeField]
        Toggle pieceForEnemy;

        [Space]
        [SerializeField]
        Dropdown spells;
        [SerializeField]
        Toggle spellForEnemy;
        

        public void UpdateOption()
        {

            // Hides every panel first so that only the one at option.value stays active.
            foreach(var x in optionObject)
            {
                x.SetActive(false);
            }
            optionObject[option.value].SetActive(true);
        }

        public void Apply()
        {
            // Card creation is gated by the global debug flag; with it off, this button does
            // nothing.
            if (!GlobalConstants.debug) return;
            switch (option.value)
            {
                // The dropdown's display text is used as the piece name. With the enemy toggle on,
                // the side becomes 1 - Side, so side 0 gives 1 and side 1 gives 0.
                case 0:
                    Grid.Current.Hand.Add_Card(
                        Piece.Create_Piece(

                        pieces.options[pieces.value].text,

                        pieceForEnemy.isOn ? 1 - Grid.Current.Side : Grid.Current.Side

                        )

                        );
                    break;
                case 1:
                    Grid.Current.Hand.Add_Card(
                        Core._Spell.Spell.Create_Spell(

                        spells.options[spells.value].text,

                        spellForEnemy.isOn ? 1 - Grid.Current.Side : Grid.Current.Side

                        )

                        );
                    break;
            }
        }

        public void GenerateMana()
        {
            // The amount comes from the X input field, which UpdateX fills from the X slider. A
            // slider value of 5 becomes "5" and parses to 5; text that is not a whole number makes
            // int.Parse throw.
            int mana = int.Parse(inputX.text);
            Grid.Current.IncreaseMana(mana, 0);
        }

        private void Start()
        {
            var pieceList = new List<Dropdown.OptionData>();
            var spellList = new List<Dropdown.OptionData>();

            foreach (var x in GlobalConstants.CardIdToCardName)
            {
                // Ids starting with 'p' become piece entries and ids starting with 's' become
                // spell entries; any other id is skipped.
                if (x.Key[0] == 'p')
                {
                    pieceList.Add(new Dropdown.OptionData(x.Value));
                }
                else if (x.Key[0] == 's')
                {
                    spellList.Add(new Dropdown.OptionData(x.Value));
                }
            }

            pieces.AddOptions(pieceList);
            spells.AddOptions(spellList);

            // Syncs both text fields to their sliders and shows the initial panel, so the UI
            // starts consistent.
            UpdateX();
            UpdateY();
            UpdateOption();
        }

        public void UpdateX()
        {
            inputX.text = sliderx.value.ToString();
        }

        public void UpdateY()
        {
            inputY.text = slidery.value.ToString();
        }

        public void Filter(string s)
        {
            // Options are cleared before adding, so repeated filtering does not pile up
            // duplicates. Contains is case-sensitive, and an empty search string matches every
            // name, which restores the full lists.
            pieces.options = new List<Dropdown.OptionData>();
            spells.options = new List<Dropdown.OptionData>();
            var pieceList = new List<Dropdown.OptionData>();
            var spellList = new List<Dropdown.OptionData>();
            

            foreach (var x in GlobalConstants.CardIdToCardName)
            {
                if (x.Key[0] == 'p' && x.Value.Contains(s))
                {
                    pieceList.Add(new Dropdown.OptionData(x.Value));
                }
                if (x.Key[0] == 's' && x.Value.Contains(s))
                {
                    spellList.Add(new Dropdown.OptionData(x.Value));
                }
            }


            pieces.AddOptions(pieceList);
            spells.AddOptions(spellList);

            UpdateX();
            UpdateY();
            UpdateOption();
        }

        public void TestWin()
        {
            Grid.Current.Testwin();
        }

        public void TestLose()
        {
            Grid.Current.Testlost();
        }

        public void Destroy()
        {
            // With an argument, this call resolves to Unity's static Object.Destroy on the panel's
            // GameObject, not to this parameterless method.
            Destroy(gameObject);
        }
    }
}
