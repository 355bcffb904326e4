// Stands in for NGUI's UITexture: a widget that shows a texture (kept as state).
public class UITexture : UIBasicSprite
{
}
