/*
 * Shows the profile picture and name of the last player surpassed, taken from the save data. The
 * name is set at once if one is stored. The picture is requested asynchronously and applied when
 * the ready event fires, to a 3D mesh, a UI image, or both.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraPhoto : MonoBehaviour
{
    public GameObject photo;
    public Image photoUI;
    public Text nameUI;

    void Start()
    {
        RequestPicture();

        if (!string.IsNullOrEmpty(Blackboard.Instance.saveData.lastPlayerSurpassedName))
        {
            nameUI.text = Blackboard.Instance.saveData.lastPlayerSurpassedName;
        }
    }

    private void RequestPicture()
    {
        BravoFacebookManager.Instance.PictureReadyEvent += PictureReadyHandler;
        BravoFacebookManager.Instance.RequestProfilePicture(Blackboard.Instance.saveData.lastPlayerSurpassedID);
    }

    private void PictureReadyHandler(string _profileId, Texture2D _pictureTexture)
    {
        SetPicture(_pictureTexture);
        // The handler unsubscribes after the first picture it receives, so only one delivery is
        // ever applied.
        BravoFacebookManager.Instance.PictureReadyEvent -= PictureReadyHandler;
    }

    private void SetPicture(Texture2D _texture)
    {
        if(photo != null)
        {
            Renderer meshRenderer = photo.GetComponent<Renderer>();
            meshRenderer.material.mainTexture = _texture;
        }

        if (photoUI != null)
        {
            // The sprite covers the whole texture, with its pivot at the centre.
            Sprite spriteUI = Sprite.Create(_texture, new Rect(0, 0, _texture.width, _texture.height), new Vector2(0.5f, 0.5f));
            photoUI.sprite = spriteUI;
        }
    }
}
