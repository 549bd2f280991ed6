using UnityEngine;

/// <summary>
/// Sets the UILabel on its object to the text named stringName, from the table a subclass reads.
/// </summary>
public abstract class StringBinding : MonoBehaviour
{
	public string stringName;

	public abstract string[] stringNames { get; }

	public abstract string getString(string name);

	void Awake() {
		GetComponent<UILabel>().text = getString(stringName);
	}
}
