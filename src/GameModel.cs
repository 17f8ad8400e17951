/// <summary>
/// Made once at boot; holds nothing yet.
/// </summary>
public class GameModel
{
}
