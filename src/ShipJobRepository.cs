/*
 * The default data source for the presenter: it reads the team from DataStore.player and sends
 * edits through ServerProxy.
 */
using UnityEngine;

public class ShipJobRepository : IShipJobRepository
{
   

    public int[] GetTeamFormat()
    {
        if(DataStore.player.Team != null)
        {
            return DataStore.player.Team;
        }
        // Without a team, a new six-slot array of zeros is returned, meaning every slot is empty.
        return new int[6];
        
    }
    public void Send_ChangeJob(int[] team, System.Action<bool> act)
    {
        ServerProxy.editTeamJob(team, (Result result) =>
            {
                // The stored team is updated only when a callback was given and the server
                // answered OK.
                if (act != null)
                {
                    if (result == Result.OK)
                    {
                        DataStore.player.Team = team;
                    }
                    act(result == Result.OK);
                }
            }
        );
    }
}
