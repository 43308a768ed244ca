/// <summary>
/// Serializable data holding a sprite name together with an atlas, a texture GUID string and a
/// single texture.
/// </summary>
[System.Serializable]
public class SpriteInfo 
{
	public string name;
	public string textureGUID;
	public exAtlas atlas;
	public UnityEngine.Texture singleTexture;
}
