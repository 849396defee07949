/// <summary>
/// Exception that ends a game; event loops rethrow it instead of logging it.
/// </summary>
public class Game_Over : System.Exception
{
    public Game_Over(string message) : base(message) { }
}
