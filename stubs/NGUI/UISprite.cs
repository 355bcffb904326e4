// Stands in for NGUI's UISprite: an atlas and a sprite name, kept as state.
public class UISprite : UIBasicSprite
{
    [UnityEngine.SerializeField] UIAtlas mAtlas;
    [UnityEngine.SerializeField] string mSpriteName = "";

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set { mAtlas = value; }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }

    // Without art an atlas has no real entries, so a blank entry with the name is given.
    public UISpriteData GetAtlasSprite()
    {
        if (mAtlas != null) return mAtlas.GetSprite(mSpriteName);
        return new UISpriteData { name = mSpriteName };
    }
}
