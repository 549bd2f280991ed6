/// <summary>
/// Card jobs beyond CharacterClassKind: 9 is the material-only job.
/// </summary>
public static class JobInfo
{
	public const byte evolve_core = 9;
}
