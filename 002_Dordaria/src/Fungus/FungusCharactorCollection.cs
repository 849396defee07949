namespace Dordaria.Fungus
{
    /// <summary>
    /// The story characters of a FungusCharactorDisplayer; the displayer loads each one from its
    /// bundle by name when it is first shown, so nothing here is read.
    /// </summary>
    public class FungusCharactorCollection
    {
    }
}
