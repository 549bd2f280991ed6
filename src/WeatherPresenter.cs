/// <summary>
/// Applies one WeatherData record to a weather view, all within the constructor: particle effect,
/// tinted background texture, mist, then panel depth.
/// </summary>
public class WeatherPresenter {
    private IWeatherView view;
    private WeatherData weatherData;
    public WeatherPresenter(IWeatherView view, WeatherData weatherData, WeatherUIKind kind) {
        this.view = view;
        this.weatherData = weatherData;
        InitParticle();
        InitBgTexture();
        InitMist();
        view.SetUIPanelDepth();
    }
    private void InitParticle() {
        // Any existing effect is destroyed first so a repeated setup does not stack effects; an
        // empty EffectName then leaves none.
        view.DestroyEffect();
        if (string.IsNullOrEmpty(weatherData.EffectName)) {
            return;
        }
        view.CreateParticleEffect(weatherData.EffectName);
    }
    private void InitBgTexture() {
        // A zero TextureA hides the texture; otherwise the texture is shown tinted with the
        // record's RGBA, for example (0, 0, 40, 120).
        if (weatherData.TextureA == 0) {
            view.SetAlphaTextureActive(false);
        } else {
            view.SetAlphaTextureActive(true);
            view.SetAlphaTextureColor(new UnityEngine.Color32(weatherData.TextureR, weatherData.TextureG, weatherData.TextureB, weatherData.TextureA));
        }
    }
    private void InitMist() {
        // Mist needs both a sprite name and a nonzero MistA; the tint takes the texture's RGB and
        // MistA as its alpha.
        if (string.IsNullOrEmpty(weatherData.MistSpName) || weatherData.MistA == 0) {
            // Running tweens are stopped before the mist root is hidden.
            view.SetAllMistKill();
            view.SetMistActive(false);
        } else {
            view.SetMistActive(true);
            view.SetMist(new UnityEngine.Color32(weatherData.TextureR, weatherData.TextureG, weatherData.TextureB, weatherData.MistA), weatherData.MistSpName);
        }
    }
}
