using System;
using UnityEngine;

namespace Dordaria.Other
{
    /// <summary>What the small card board shows: name, short text, full image.</summary>
    public interface IMiniDescriptable
    {
        GameObject gameObject { get; }
        string Name_Depend_On_Language { get; }
        string GetNaiveDescription { get; }
        void Full_Img(Action<Sprite> callback);
    }

    public interface IDescriptable
    {
        int Rarity { get; }
    }
}
