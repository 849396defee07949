/*
 * Keeps a list of Button references and offers Show taking scene names and button labels.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Dordaria.Other
{
    public class Scene_Seletor : MonoBehaviour
    {
        public List<Button> buttons;

        public void Show(List<string> scene_names, List<string> button_name)
        {
        }
    }
}
