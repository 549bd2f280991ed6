using System.Collections;

/// <summary>
/// A coroutine run by App that its owner can stop before it ends.
/// </summary>
public class CancelableCoroutine
{
	IEnumerator routine;

	public CancelableCoroutine(IEnumerator routine) {
		this.routine = routine;
		App.startCoroutine(routine);
	}

	public void cancel() {
		App.stopCoroutine(routine);
	}
}
