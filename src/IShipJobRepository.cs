/// <summary>
/// Reads the team format as an int array and sends a job change, reporting success as a bool.
/// </summary>
public interface IShipJobRepository
{
    int[] GetTeamFormat();

    void Send_ChangeJob(int[] team, System.Action<bool> act);
}
