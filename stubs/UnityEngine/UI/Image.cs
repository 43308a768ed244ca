// Stand-in for uGUI's Image and RawImage: the sprite or texture shown and the fill amount of a bar.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        Sprite spriteValue;
        float fillAmountValue = 1f;

        public Sprite sprite { get { return spriteValue; } set { spriteValue = value; } }

        /// <summary>How much of a filled image shows, kept within 0 to 1.</summary>
        public float fillAmount { get { return fillAmountValue; } set { fillAmountValue = Mathf.Clamp01(value); } }
    }

    public class RawImage : MaskableGraphic
    {
        Texture textureValue;

        public Texture texture { get { return textureValue; } set { textureValue = value; } }
    }
}
