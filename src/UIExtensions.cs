/*
 * Alpha setters for Image and SpriteRenderer that leave RGB unchanged and do nothing when given
 * null.
 */
using UnityEngine;
using UnityEngine.UI;

public static class UIExtensions
{
    public static void SetAlpha(this Image img, float a)
    {
        if (img == null) return;

        // Color is a struct, so it is copied, changed and assigned back.
        Color c = img.color;
        c.a = a;
        img.color = c;
    }

    public static void SetAlpha(this SpriteRenderer renderer, float a)
    {
        if (renderer == null) return;

        Color c = renderer.color;
        c.a = a;
        renderer.color = c;
    }
}
