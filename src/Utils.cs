/*
 * Small helpers of the views: the press scale and the click sound of a button, a RectTransform's
 * rectangle in screen space, lenient number parsing and a sprite made from an image file.
 */
using System.IO;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public static class Utils
{
    public static void PlayClickAction(Transform target)
    {
        target.DOScale(0.9f, 0.05f).SetUpdate(true).OnComplete(() =>
        {
            target.DOScale(1f, 0.05f).SetUpdate(true);
        });
    }

    public static void PlayClickSound(string path)
    {
        MonoSingleton<AudioManager>.Instance.PlaySFX(path);
    }

    public static Rect RectTransformToScreenSpace(RectTransform transform)
    {
        Vector2 size = Vector3.Scale(transform.rect.size, transform.lossyScale);
        return new Rect((Vector2)transform.position - size * 0.5f, size);
    }

    // 0 when the text is no number.
    public static int ToInt(string text)
    {
        int value;
        int.TryParse(text, out value);
        return value;
    }

    public static void loadTextureFromFile(ref Image image, string path)
    {
        Texture2D texture = new Texture2D(2, 2);
        texture.LoadImage(File.ReadAllBytes(path));
        image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
}
