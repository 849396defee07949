namespace Dordaria.Krypton
{
    /// <summary>
    /// What a card draw is asked with: the colour r, g, b and the value X.
    /// </summary>
    public struct ItemProperty
    {
        public float r;
        public float g;
        public float b;
        public float X;
    }
}
