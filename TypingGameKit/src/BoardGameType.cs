/// <summary>
/// Names a board game, Ouija or Jenga; Empty comes first, so it is the default zero value.
/// </summary>
public enum BoardGameType
{
    Empty,
    Ouija,
    Jenga
}
