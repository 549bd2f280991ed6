/*
 * Six team slots holding member serials, with 0 marking an empty slot.
 */
using UnityEngine;

public class TeamFormatData
{
	public int[]	Member = new int[6];
	
	public TeamFormatData() {
		for (int i = 0 ; i < 6  ; ++i)
		{
			Member[i] = 0;
		}
	}

    //============================
    public TeamFormatData clone()
    {
        // MemberwiseClone alone would share Member, so the array is cloned too and edits to the
        // copy stay separate.
        TeamFormatData copy = this.MemberwiseClone() as TeamFormatData;
        copy.Member = Member.Clone() as int[];
        
        return copy;
    }

	//============================
    public void copyFrom( TeamFormatData team )
    {
        // Copies into the existing array, so team.Member needs at least six entries.
        System.Array.Copy( team.Member , Member , Member.Length ) ;
    }

    public bool IsInFormat(int serial )
    {
        // Serial 0 is the empty marker, so it never counts as a member.
        if (serial == 0) return false;

        for (int i = 0; i < Member.Length; i++)
        {
            if (Member[i] != 0 && Member[i] == serial)
            {
                return true;
            }
        }

        return false;
    }    

	//============================
    public int GetMemberPos(int serial)
    {
            for ( int i = 0 ; i < Member.Length ; ++i )
            {
              if (Member[i] != 0 && Member[i] == serial)
              {
                  return (i);
              }
            }

            // An absent serial also yields 0, the same as the first slot; IsInFormat tells the two
            // apart.
            return 0 ;
    }



    //============================
    public uint TeamMemberCount
    {
        get
        {
            uint result;
            result = 0;           
            
            // Counts non-empty slots: {5, 0, 9, 0, 0, 0} gives 2.
            foreach ( int serial in Member )
            {              
                if (serial != 0)
                {
                    result++;
                }
            }
            return result;
        }
    }
}
