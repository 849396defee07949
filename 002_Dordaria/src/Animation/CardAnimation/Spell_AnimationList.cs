/*
 * Empty subclass that gives spells their own animation list type.
 */
using UnityEngine;
using Dordaria.Animation.DeckCreatorAnimation;

namespace Dordaria.Animation.CardAnimation
{
    public class Spell_AnimationList : Card_AnimationList
    {

      
    }
}
