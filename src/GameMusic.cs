/// <summary>
/// The music tracks AudioManager.ChangeMusic puts on its source.
/// </summary>
public enum GameMusic
{
    Menu,
    Gameplay
}
