/*
 * Turns icon kinds and names into resource paths under Icons/ and assigns the result to NGUI
 * widgets. Texture icons go through SetIconTexture. It clears the target, then either reuses a
 * texture that AssetLoader has cached or loads one asynchronously and assigns it in a callback.
 * The id overload first reads a texture name from a DataStore table and then takes the same path.
 * Atlas icons load a UIAtlas prefab whose path is built from the set name, then pick a sprite
 * inside it, falling back to the atlas's first sprite.
 */
using UnityEngine;

public class ResourceMgr
{
    public const string BG_CARD_UI = "BG_for_UI";
    public const string BG_CARD_FRAME = "frame_character_bg";
    public const string BG_ITEM_UI = "UI_bg_items";
    public const string BG_PLAYER_UI = "UI_bg_player";
    public const string BG_SAINT_PLACE = "SAINT_PLACE_BG";
    public const string BG_CATELOG = "catalog_BG";

    /// <summary>
    /// Names used with IK_EMPTY and IK_UNKNOWN, which both resolve into the Icons/Common folder.
    /// </summary>
    public const string Icon_Empty = "empty_item";
    public const string Icon_Unknown = "unknown_icon";

    public static void SetEmptyIcon(UITexture sp)
    {
        SetIconTexture(IconKind.IK_EMPTY, Icon_Empty, sp);
    }

    public static void SetUnknowIcon(UITexture sp)
    {
        SetIconTexture(IconKind.IK_UNKNOWN, Icon_Unknown, sp);
    }

    public static void SetSkillAgainstSp(byte effect, UISprite targetSprite)
    {
        // The effect byte becomes a sprite name inside the "AgainstIcons" atlas. The atlas itself
        // is found by its set name, not by the sprite name.
        string spName = CardDataController.GetEffectSpriteName(effect);
        SetAtlasIcon(IconKind.IK_SKILLAGAINST, "AgainstIcons", spName, targetSprite);
    }

    public static void SetSkillPropertySp(string spname, UISprite targetSprite)
    {
        SetAtlasIcon(IconKind.IK_SKILLPROPERTY, "SkillProperty", spname, targetSprite);
    }

    // get icon texture path
    public static string GetIconTexturePath(IconKind kind, string name)
    {
        // path on default
        switch (kind)
        {
            // The name is appended to a folder chosen by kind. For example, IK_SKILL with "abc"
            // gives "Icons/Skill/abc". For the two atlas kinds the name is the atlas set name,
            // such as "AgainstIcons", not a sprite name.
            case IconKind.IK_CHARACTER: return string.Format("Icons/Card/{0}", name);
            case IconKind.IK_SKILL: return string.Format("Icons/Skill/{0}", name);
            case IconKind.IK_PROP: return string.Format("Icons/Item/{0}", name);
            case IconKind.IK_ACTIVITIES: return string.Format("Icons/Activity/{0}", name);
            case IconKind.IK_EMPTY:
            case IconKind.IK_UNKNOWN: return string.Format("Icons/Common/{0}", name);
            case IconKind.IK_SKILLAGAINST: return string.Format("Icons/Atlas/{0}", name);
            case IconKind.IK_SKILLPROPERTY: return string.Format("Icons/Atlas/{0}", name);
        }

        // Kinds without a case here get an empty string. Callers treat an empty string as having
        // no path and stop.
        return string.Empty;
    }

    /// <summary>
    /// Returns true only when the kind has a path and AssetLoader has no cached texture under it.
    /// Callers can use this to start loads before the icon is shown.
    /// </summary>
    public static bool NeedPreloadIconTexture(IconKind kind, string textureName)
    {
        string path = GetIconTexturePath(kind, textureName);
        if (string.IsNullOrEmpty(path))
        {
            return false;
        }

        Texture2D texture = AssetLoader.getCachedTexture(path, textureName);
        if (texture != null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The target is blanked first, so a slow async load never leaves the previous icon visible. A
    /// cache hit is assigned synchronously and no load is started.
    /// </summary>
    public static void SetIconTexture(IconKind kind, string textureName, UITexture targetTexture)
    {
        string path = GetIconTexturePath(kind, textureName);
        if (string.IsNullOrEmpty(path))
        {
            return;
        }

        if( targetTexture == null ) {
            Debug.Log( "No targetTexture kind=" + kind + " textureName=" + textureName );
            return;
        }

        // 设置空图片
        targetTexture.mainTexture = null;

        // 查找是否已经加载过
        Texture2D texture = AssetLoader.getCachedTexture(path, textureName);
        if (texture != null)
        {
            targetTexture.mainTexture = texture;
            return;
        }

        // 载入图片
        AssetLoader.loadTexture( path, textureName, delegate ( Texture2D loadedTexture ) {
            // This runs after the load finishes, possibly frames later. A null result is logged
            // but still assigned, so the widget stays blank.
            if ( null == loadedTexture ) {
                Util.Log( "Check Error Texture: path = " + path );
            }
            // Uses Unity's destroyed-object check, because the widget may have been destroyed
            // while the load was in flight.
            if ( targetTexture ) {
                targetTexture.mainTexture = loadedTexture;
            }
        } );
    }

    // set icon by kind and id
    public static void SetIconTexture(IconKind kind, int id, UITexture targetTexture)
    {
        // Translates the id into a texture name through a table lookup. That name then resolves to
        // a full path by kind in the string overload.
        string iconValue = GetIconDataPath(kind, id);
        if (string.IsNullOrEmpty(iconValue))
        {
            Debug.LogError("Can't find its IconData");
            return;
        }

        SetIconTexture(kind, iconValue, targetTexture);
    }

    /// <summary>
    /// Returns the bare texture or icon name stored in the table row for the id. Kinds that are not
    /// listed return an empty string, which makes the caller log an error and stop.
    /// </summary>
    private static string GetIconDataPath(IconKind kind, int id)
    {
        switch (kind)
        {
            case IconKind.IK_CHARACTER:
                CardData data = DataStore.GetCardData(id);
                return data.RoleTextureName;

            case IconKind.IK_SKILL:
                SkillTableData skillTableData = DataStore.GetSkillTableData(id);
                return skillTableData.Icon;

            case IconKind.IK_PROP:
                ItemData itemData = DataStore.GetItemData(id);
                return itemData.Icon;
            case IconKind.IK_SHIP:
                ShipData shipData = DataStore.GetShipData(id);
                return shipData.ShipTextureName;
        }

        return string.Empty;
    }

    /// <summary>
    /// Selects the folder in GetIconTexturePath and, for id lookups, the DataStore table. IK_MAX
    /// has no case in either switch.
    /// </summary>
    public enum IconKind
    {
        IK_EMPTY,
        IK_UNKNOWN,
        IK_CHARACTER,
        IK_SKILL,
        IK_PROP,
        IK_ACTIVITIES,
        IK_SHIP,
        IK_SKILLAGAINST,  //近战减甲、远程减甲、技攻减甲等八种
        IK_SKILLPROPERTY, //火焰正属性、水霜正属性等六种
        IK_MAX
    }


    /// <summary>
    /// The atlas prefab is loaded asynchronously. The target sprite only changes inside the
    /// callback, and only if the atlas is found.
    /// </summary>
    private static void SetAtlasIcon( IconKind kind, string iconSetName, string iconName, UISprite targetSprite ) {
        string path = GetIconTexturePath(kind, iconSetName);

        AssetLoader.loadPrefab<UIAtlas>(path, iconSetName, delegate (UIAtlas atlas)
        {
             if (atlas == null)
             {
                 Util.Log("SetIcon: Can't find atlas! kind = {0}, iconSetName = {1}, iconName={2}", kind, iconSetName, iconName);
                 return;
             }

             targetSprite.atlas = atlas;

             // if no this sprite, load first sprite
             if (atlas.GetSprite(iconName) == null)
             {
                 // If the name is missing from the atlas, the first sprite is used instead. For
                 // example, a missing name in an atlas whose list starts with "x" gives "x". With
                 // an empty atlas the missing name is set as is.
                 BetterList<string> list = atlas.GetListOfSprites();
                 if (list.size > 0)
                 {
                     iconName = list[0];
                 }
             }
             targetSprite.spriteName = iconName;
        });
    }




}
