/// <summary>
/// A weather: effect, mist sprite and alpha, and the tint of the weather texture.
/// </summary>
public class WeatherData
{
	public int ID;
	public string EffectName;
	public string MistSpName;
	public byte MistA;
	public byte TextureR;
	public byte TextureG;
	public byte TextureB;
	public byte TextureA;
}
