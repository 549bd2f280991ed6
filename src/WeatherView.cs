/// <summary>
/// Unity side of the weather display. CreateWeatherView loads the weather record and prefab,
/// instantiates the prefab under a parent and hands it to a WeatherPresenter, which calls back into
/// the IWeatherView members here. The particle effect loads asynchronously, so its sorting
/// adjustment and order are applied only in the load callback. uiKind decides both the panel depth
/// and the effect order, and tweenPos holds one lazily added tween per mist sprite.
/// </summary>
public class WeatherView : UnityEngine.MonoBehaviour, IWeatherView {
    public UnityEngine.GameObject EffectRootObj;
    public UITexture BgAlphaTexture;
    public UnityEngine.GameObject MistRootObj;
    public UIPanel panel;
    /// <summary>
    /// Null until an effect finishes loading; SetEffectDepth skips it until then.
    /// </summary>
    private SortingLayerAdjustment adjustment;
    public UISprite[] MistChildSp;
    private UnityEngine.GameObject mEffectChildObj;
    /// <summary>
    /// Parallel to MistChildSp by index; sized in Awake and filled by SetMist.
    /// </summary>
    private TweenPosition[] tweenPos;
    private WeatherUIKind uiKind;
    private void Awake() {
        tweenPos = new TweenPosition[MistChildSp.Length];
    }
    public static WeatherView CreateWeatherView(UnityEngine.GameObject parent, int weatherIdx, WeatherUIKind kind) {
        WeatherData weatherData = DataStore.GetWeatherData(weatherIdx);
        // Returns null when the record, prefab, instance or component is missing.
        if (weatherData == null) {
            return null;
        }
        UnityEngine.GameObject prefab = UnityEngine.Resources.Load("UI/Weather/WeatherRoot") as UnityEngine.GameObject;
        if (prefab == null) {
            Util.LogError("could not load WeatherRoot prefab", new object[0]);
            return null;
        }
        UnityEngine.GameObject root = NGUITools.AddChild(parent, prefab);
        if (root == null) {
            Util.LogError("could not instantiate WeatherRoot view", new object[0]);
            return null;
        }
        WeatherView weatherView = root.GetComponent<WeatherView>();
        if (weatherView == null) {
            Util.LogError("could not GetComponent WeatherView", new object[0]);
            return null;
        }
        // Set before the presenter is built, because its constructor calls SetUIPanelDepth, which
        // reads uiKind.
        weatherView.uiKind = kind;
        new WeatherPresenter(weatherView, weatherData, kind);
        return weatherView;
    }
    public void SetPanelDepth(WeatherUIKind kind) {
        uiKind = kind;
        SetEffectDepth();
        SetUIPanelDepth();
    }
    public void SetUIPanelDepth() {
        // MapStoryUI gets depth 112 and sorting order 5; the other three kinds get depth 1 and
        // order 0, and any other kind leaves the panel unchanged.
        switch (uiKind) {
        case WeatherUIKind.MapUI:
        case WeatherUIKind.BattleUI:
        case WeatherUIKind.NormalUI:
            panel.depth = 1;
            panel.sortingOrder = 0;
            break;
        case WeatherUIKind.MapStoryUI:
            panel.depth = 112;
            panel.sortingOrder = 5;
            break;
        }
    }
    public void SetEffectDepth() {
        // The effect's order is 6 for MapStoryUI, one above that panel's order 5, and 0 otherwise.
        switch (uiKind) {
        case WeatherUIKind.MapUI:
        case WeatherUIKind.BattleUI:
        case WeatherUIKind.NormalUI:
            if (adjustment) {
                adjustment.setOrder(0);
            }
            break;
        case WeatherUIKind.MapStoryUI:
            if (adjustment) {
                adjustment.setOrder(6);
            }
            break;
        }
    }
    public void SetMist(UnityEngine.Color32 color, string spName) {
        for (int i = 0; i < MistChildSp.Length; i++) {
            // The tween is added only once per sprite and reused on later calls.
            if (!tweenPos[i]) {
                tweenPos[i] = MistChildSp[i].gameObject.AddComponent<TweenPosition>();
            }
            tweenPos[i].enabled = false;
            // from is re-read on each call, so a repeat call loops from wherever the sprite sits
            // at that moment, sliding to x = -1000 at its own y.
            tweenPos[i].from = MistChildSp[i].gameObject.transform.localPosition;
            tweenPos[i].to = new UnityEngine.Vector3(-1000f, MistChildSp[i].gameObject.transform.localPosition.y, 0f);
            // A random duration of 20 to 50 seconds and a delay of up to 5 give each sprite its
            // own pace.
            tweenPos[i].duration = UnityEngine.Random.Range(20f, 50f);
            tweenPos[i].delay = UnityEngine.Random.Range(0f, 5f);
            tweenPos[i].style = UITweener.Style.Loop;
            tweenPos[i].PlayForward();
            MistChildSp[i].color = color;
            MistChildSp[i].spriteName = spName;
        }
    }
    public void SetAllMistKill() {
        // There is nothing to stop before Awake has built the array; unset entries are skipped.
        if (tweenPos == null) {
            return;
        }
        for (int i = 0; i < tweenPos.Length; i++) {
            if (tweenPos[i] == null) {
                continue;
            }
            tweenPos[i].enabled = false;
        }
    }
    public void SetMistActive(bool isActive) {
        MistRootObj.SetActive(isActive);
    }
    public void SetAlphaTextureActive(bool isActive) {
        BgAlphaTexture.gameObject.SetActive(isActive);
    }
    public void SetAlphaTextureColor(UnityEngine.Color32 color) {
        BgAlphaTexture.color = color;
    }
    public void CreateParticleEffect(string effectName) {
        AssetLoader.loadWeather(effectName, new System.Action<UnityEngine.GameObject>((UnityEngine.GameObject weather) => {
            if (EffectRootObj && weather) {
                // AddChild resets the new child's local transform, so the loaded object's
                // position, rotation and scale are read first and restored afterwards.
                UnityEngine.Vector3 position = weather.transform.localPosition;
                UnityEngine.Quaternion rotation = weather.transform.localRotation;
                UnityEngine.Vector3 scale = weather.transform.localScale;
                mEffectChildObj = NGUITools.AddChild(EffectRootObj, weather);
                mEffectChildObj.name = effectName;
                mEffectChildObj.transform.localPosition = position;
                mEffectChildObj.transform.localRotation = rotation;
                mEffectChildObj.transform.localScale = scale;
                adjustment = mEffectChildObj.AddComponent<SortingLayerAdjustment>();
                SetEffectDepth();
            } else {
                // A destroyed EffectRootObj or a missing loaded object is only logged.
                Util.Log("WeatherEffect is Error: weather = {0}", new object[]{weather});
            }
        }));
    }
    public void DestroyEffect() {
        if (mEffectChildObj != null) {
            UnityEngine.Object.Destroy(mEffectChildObj);
        }
    }
}
