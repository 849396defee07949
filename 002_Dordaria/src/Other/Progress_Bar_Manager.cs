/*
 * Declares a component type with no members, so attaching it adds no behaviour.
 */
using UnityEngine;
using Dordaria.Core;
using Dordaria.Other;

namespace Dordaria.Other
{
    public class Progress_Bar_Manager : MonoBehaviour
    {

    }
}
