using UnityEngine;

/// <summary>
/// UITiledSprite displays a sprite that contains one or more tiles within the sprite's rectangle.
/// </summary>

[ExecuteInEditMode]
public class UITiledSprite : UISlicedSprite
{
    /// <summary>
    /// Always reports Tiled, whatever the inherited sliced sprite would report.
    /// </summary>
    public override UISprite.Type type { get { return UISprite.Type.Tiled; } }
}
