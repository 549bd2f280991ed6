/*
 * Shows one story character. SetCharacter fills in the name and, when a texture is given, the
 * portrait and an optional emotion overlay. Play slides the character horizontally, while
 * OffsetDepth and SetColor adjust its layering and tint. Awake caches the child panel that
 * SortingOrder and Update depend on.
 */
using UnityEngine;
using Holoville.HOTween;

public class StoryCharacter : MonoBehaviour
{
    public UI2DSprite Character;
    public UI2DSprite Emotion;
    public UILabel NameLabel;
    public UISprite NameBg;

    private UIPanel panel;
    
    public int SortingOrder
    {
        set
        {
            // Writes to the panel cached in Awake, so it must not be set before Awake has run.
            panel.sortingOrder = value;
        }
    }
    
    void Awake()
    {
        panel = GetComponentInChildren<UIPanel>();
    }

    // Use this for initialization
    void Start()
    {
    }

    //切L置/d，刷新排序
    void Update()
    {
        // The panel is toggled only while it is active in the hierarchy; hidden characters are
        // left untouched.
        if (panel.cachedGameObject.activeInHierarchy)
        {
            panel.cachedGameObject.SetActive(false);
            panel.cachedGameObject.SetActive(true);
        }
    }

    public void SetCharacter(StoryData storyData)
    {
        NameLabel.text = storyData.CharacterName;

        // Without a texture name only the name changes, and the portrait and emotion keep their
        // previous sprites.
        if (!string.IsNullOrEmpty(storyData.TextureName))
        {
            Character.sprite2D = AssetLoader.getCachedCutinSprite(storyData.TextureName, storyData.SpriteName);
            Character.MakePixelPerfect();
            // Scale is set after MakePixelPerfect so the native-size result is enlarged 1.8 times.
            Character.gameObject.transform.localScale = new Vector3(1.8f, 1.8f, 1f);

            if (storyData.Emotion > 0)
            {
                Emotion.sprite2D = AssetLoader.getCachedCutinSprite(storyData.EmotionTextureName,
                    storyData.EmotionSpriteName);
                Emotion.MakePixelPerfect();
                Emotion.transform.localPosition = new Vector3(storyData.EmotionPosition.x, storyData.EmotionPosition.y,
                    Emotion.transform.localPosition.z);
                Emotion.gameObject.SetActive(true);
            }
            else
            {
                Emotion.gameObject.SetActive(false);
            }
        }
    }


    public void Play(float from, float to, System.Action OnComplete = null)
    {
        // Snaps x to from while keeping y and z, then tweens x to `to` over 0.5 seconds.
        gameObject.transform.localPosition = new Vector3(from, gameObject.transform.localPosition.y,
            gameObject.transform.localPosition.z);

        var tp =
            new TweenParms().Prop("localPosition",
                new Vector3(to, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z))
                .OnComplete(() =>
                {
                    if (OnComplete != null) OnComplete();
                });
        HOTween.To(gameObject.transform, 0.5f, tp);
    }

    public void OffsetDepth(int depth)
    {
        var widgets = gameObject.GetComponentsInChildren<UIWidget>();
        foreach (var widget in widgets)
        {
            // A negative depth lowers widgets at or above its size; for example, -5 moves 7 to 2
            // and skips 3. A positive depth raises widgets at or below it; for example, 10 moves 4
            // to 14 and skips 12.
            if (depth < 0)
            {
                if (widget.depth < -depth)
                    continue;
            }
            else if (widget.depth > depth)
                continue;

            widget.depth += depth;
        }
    }

    public void SetColor(Color color)
    {
        Character.color = color;
        // The emotion is tinted even when hidden, so it matches once it is shown.
        Emotion.color = color;
        NameLabel.color = color;
        NameBg.color = color;
    }
}
