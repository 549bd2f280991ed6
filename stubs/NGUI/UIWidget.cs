// Stand-in for NGUI's widgets (UIRect, UIWidget, UIBasicSprite, UISprite, UITexture, UI2DSprite, UILabel)
// and UIAtlas: they keep their state (text, sprite, texture, colour, size, depth) and draw nothing.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour {
	public GameObject cachedGameObject { get { return gameObject; } }
	public abstract float alpha { get; set; }

	// Anchors are not modelled: widgets keep the size and position they are given.
	public void UpdateAnchors() {}
}

public class UIWidget : UIRect {
	public enum Pivot { TopLeft }

	public Color color = Color.white;
	public int width = 100, height = 100, depth;
	public Material material;

	public override float alpha { get { return color.a; } set { color.a = value; } }
	public UIPanel panel { get { return GetComponentInParent<UIPanel>(); } }
	public Vector2 localSize { get { return new Vector2(width, height); } }
	public bool isVisible { get { return enabled && gameObject.activeInHierarchy && color.a > 0.001f; } }

	public void SetDimensions(int w, int h) {
		width = w;
		height = h;
	}

	public virtual void MakePixelPerfect() {}

	// The panel is looked up on each use, so there is nothing to refresh.
	public void ParentHasChanged() {}
}

public class UIBasicSprite : UIWidget {
	public float fillAmount = 1f;
}

public class UISprite : UIBasicSprite {
	public UIAtlas atlas;
	public string spriteName;
}

public class UITexture : UIBasicSprite {
	public Texture mainTexture;

	public override void MakePixelPerfect() {
		if (mainTexture != null && mainTexture.width > 0)
			SetDimensions(mainTexture.width, mainTexture.height);
	}
}

public class UI2DSprite : UIBasicSprite {
	public Sprite sprite2D;
}

public class UILabel : UIWidget {
	public string text = "";
}

// The atlas knows the sprite names its layout lists ("sprites": ["a", "b"]).
public class UIAtlas : MonoBehaviour {
	public List<string> sprites = new List<string>();

	public string GetSprite(string name) {
		return sprites.Contains(name) ? name : null;
	}

	public BetterList<string> GetListOfSprites() {
		BetterList<string> list = new BetterList<string>();
		list.AddRange(sprites);
		return list;
	}
}
