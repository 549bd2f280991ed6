/*
 * Forwards a click on its game object to OnSelect subscribers, passing this button's configured
 * Kind.
 */
using System;
using UnityEngine;

public class ContestBtn : MonoBehaviour
{
	public ContestKind Kind;

	public event Action<ContestKind> OnSelect;

	void Awake()
	{
		UIEventListener.Get(gameObject).onClick += delegate
		{
			if (OnSelect != null)
				OnSelect(Kind);
		};
	}

	void Start()
	{

	}
}
