/*
 * Holds a session's sid and uid; outside code can change only sid, via setSid.
 */
using UnityEngine;

public class Session
{

	#region Public

	public Session() {
	}

	public string sid { get; private set; }
	public string uid { get; private set; }

	public void setSid( string sid ) {
		this.sid = sid;
	}

	#endregion
	#region Private

	#endregion
}
