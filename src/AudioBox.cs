/*
 * Fills every interface sound in the constructor by reflection, so the field list alone decides
 * which clips are loaded and from where.
 */
using System.Reflection;
using UnityEngine;

/// <summary>
/// The interface sounds, each loaded from Resources "Sound/UI/" + its name without "Sound" (Btn04Sound:
/// "Sound/UI/Btn04").
/// </summary>
public class AudioBox : Singleton<AudioBox>
{
	public AudioClip AdventureSound, Award03Sound, Award04Sound, BackBtnSound, Btn01Sound, Btn02Sound, Btn03Sound,
		Btn04Sound, Buy01Sound, Buy02Sound, Catch01Sound, Check01Sound, Cheer01Sound, Cheer02Sound, Cheer03Sound,
		Close01Sound, Erase01Sound, Error01Sound, Event04Sound, Explore01Sound, Get01Sound, Get02Sound, Get03Sound,
		Magic01Sound, Magic02Sound, MainBtnSound, Put01Sound, Slide02Sound, Slide03Sound, Slide04Sound,
		Special01Sound, Success01Sound, Sure01Sound, Take01Sound, Upgrade01Sound, Upgrade02Sound, Upgrade03Sound;

	public AudioBox() {
		// Every public instance field is treated as a clip whose name ends in Sound and has those
		// five letters cut off. For example, MainBtnSound loads "Sound/UI/MainBtn". A missing file
		// leaves that field null.
		foreach (FieldInfo field in typeof(AudioBox).GetFields(BindingFlags.Public | BindingFlags.Instance))
			field.SetValue(this, Resources.Load<AudioClip>("Sound/UI/" + field.Name.Substring(0, field.Name.Length - "Sound".Length)));
	}
}
