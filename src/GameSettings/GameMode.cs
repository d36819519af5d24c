namespace GameSettings
{
    /// <summary>
    /// Which scene a level is played in.
    /// </summary>
    public enum GameMode
    {
        JigsawPuzzle,
        MemoryGame
    }
}
