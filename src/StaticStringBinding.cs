/*
 * Feeds StringBinding with the key list and the lookups from StaticString.
 */
using UnityEngine;

public class StaticStringBinding : StringBinding
{
    public override string[] stringNames
    {
        get
        {
            return StaticString.getStringNames();
        }
    }

    public override string getString( string name )
    {
        return StaticString.getString( name );
    }
}
