/// <summary>
/// Told by BalloonsManager once no balloon is left on screen.
/// </summary>
public interface IBalloonEventsListener
{
    void onBalloonsFinished();
}
