// Stand-in for the ex2D toolkit's sprite base: the anchor, the scale and the mesh that every ex2D
// sprite keeps on its object. Nothing is drawn; the mesh only holds the bounds of the sprite's box.
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public abstract class exSpriteBase : MonoBehaviour
{
    /// <summary>The point of the sprite's box that sits at the object's position.</summary>
    public enum Anchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    [SerializeField] Anchor anchorValue = Anchor.MiddleCenter;
    [SerializeField] Vector2 scaleValue = Vector2.one;

    MeshFilter meshFilterValue;

    public Anchor anchor
    {
        get { return anchorValue; }
        set { anchorValue = value; UpdateBounds(); }
    }

    public Vector2 scale
    {
        get { return scaleValue; }
        set { scaleValue = value; UpdateBounds(); }
    }

    public MeshFilter meshFilter
    {
        get
        {
            if (meshFilterValue == null) meshFilterValue = GetComponent<MeshFilter>();
            return meshFilterValue;
        }
    }

    /// <summary>The size of the sprite's box in its object's space, scale included.</summary>
    internal abstract Vector2 BoxSize();

    /// <summary>
    /// A sprite has a mesh and a material to show it, as ex2D gives a sprite when it is made: a blank
    /// one of each is set where the object has none.
    /// </summary>
    protected virtual void Awake()
    {
        MeshFilter filter = meshFilter;
        if (filter != null && filter.sharedMesh == null) filter.sharedMesh = new Mesh();
        Renderer r = GetComponent<Renderer>();
        if (r != null && r.sharedMaterial == null) r.sharedMaterial = new Material(Shader.Find("ex2D/Alpha Blended"));
        UpdateBounds();
    }

    /// <summary>Rebuilds the given mesh from the sprite's current state: its bounds become the sprite's box.</summary>
    public void ForceUpdateMesh(Mesh mesh)
    {
        if (mesh == null) return;
        mesh.bounds = ex2D.exBox.Bounds(BoxSize(), anchorValue);
    }

    /// <summary>Keeps the object's own mesh in step with a changed property.</summary>
    protected void UpdateBounds()
    {
        MeshFilter filter = meshFilter;
        if (filter != null) ForceUpdateMesh(filter.sharedMesh);
    }
}

/// <summary>A box of width x height with a tint color that can show an element of an atlas (atlas
/// and index): what the sprite and the border sprite share.</summary>
public abstract class exAtlasSpriteBase : exSpriteBase
{
    [SerializeField] Color colorValue = Color.white;
    [SerializeField] protected float widthValue = 100f;
    [SerializeField] protected float heightValue = 100f;
    [SerializeField] protected exAtlas atlasValue;
    [SerializeField] protected int indexValue = -1;

    public Color color
    {
        get { return colorValue; }
        set { colorValue = value; }
    }

    public float width
    {
        get { return widthValue; }
        set { widthValue = value; UpdateBounds(); }
    }

    public float height
    {
        get { return heightValue; }
        set { heightValue = value; UpdateBounds(); }
    }

    public exAtlas atlas { get { return atlasValue; } }

    public int index { get { return indexValue; } }

    /// <summary>True when the sprite shows an element of its atlas (an atlas and an index inside it).</summary>
    public bool useAtlas { get { return atlasValue != null && atlasValue.ElementAt(indexValue) != null; } }

    internal override Vector2 BoxSize() { return new Vector2(widthValue, heightValue); }
}

namespace ex2D
{
    /// <summary>The box geometry shared by the sprites.</summary>
    static class exBox
    {
        /// <summary>The center of a box of this size relative to its anchor point (x right, y up).</summary>
        internal static Vector2 Center(Vector2 size, exSpriteBase.Anchor anchor)
        {
            int column = (int)anchor % 3;  // 0 left, 1 center, 2 right
            int row = (int)anchor / 3;     // 0 upper, 1 middle, 2 lower
            return new Vector2((1 - column) * size.x * 0.5f, (row - 1) * size.y * 0.5f);
        }

        internal static Bounds Bounds(Vector2 size, exSpriteBase.Anchor anchor)
        {
            Vector2 center = Center(size, anchor);
            return new Bounds(new Vector3(center.x, center.y, 0f), new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), 0f));
        }
    }
}
