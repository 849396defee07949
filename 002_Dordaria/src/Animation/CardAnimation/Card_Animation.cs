/*
 * Empty abstract MonoBehaviour base that card animation components, such as the attack animation,
 * derive from.
 */
using Dordaria.Core;
using UnityEngine;

namespace Dordaria.Animation.CardAnimation {
    public abstract class Card_Animation : MonoBehaviour {
    }
}
