/*
 * Declares a skill whose Excute ignores every event, so casting it does nothing through this
 * class.
 */
using UnityEngine;
using UnityEngine.Serialization;

using Dordaria._GridEvent;
using Dordaria.Core;

namespace Dordaria.Core._Skill
{
    public class Immutable:Skill
    {
        public override void Excute(GridEvent e)
        {
            
        }

    }
}
