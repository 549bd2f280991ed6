	/// <summary>
	/// Story event actions numbered from 1: Display and Shake.
	/// </summary>
	public enum StoryEventKind {
		Display = 1,
		Shake = 2,
	}
