/// <summary>
/// The one-shot effects AudioManager.SelectSound maps onto its clips.
/// </summary>
public enum GameSound
{
    PlacePiece,
    Misplace,
    PuzzleComplete,
    Applause,
    Pick
}
