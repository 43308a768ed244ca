/*
 * A marker placed in the level for a profile. Initialize lifts it, hides its photo and particles,
 * and asks BravoFacebookManager for the profile picture; the matching PictureReadyEvent later
 * shows that texture. Each frame it spins the photo's parent. When the player touches it, the
 * particles play and a 3D sound comes from the object's AudioSource. The event subscription is
 * dropped when the matching picture arrives or when the object is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class FacebookFriendMark : MonoBehaviour
{
	public Renderer photo;
	public ParticleSystem explodeParticles;
	public LineRenderer lineRenderer;
	public AudioClip sound;

	private FacebookScores.Profile profile;

	private List<Vector3> collPoints;
	
	void Start () 
	{
	}

	void OnTriggerEnter( Collider _col )
	{
		if( _col.transform.tag == "Player" )
		{
			explodeParticles.gameObject.SetActive(true);
            explodeParticles.Play();
			DelayedDisable();

            // The sound goes through SoundManager using this object's own AudioSource, so the mark
            // needs one.
            SoundManager.Instance.Play3DSound(sound, GetComponent<AudioSource>());
		}
	}

	public void Initialize( FacebookScores.Profile _profile )
	{
		profile = _profile;

        // Lo desplazo hacia arriba porque a veces en la tablet salen debajo del nivel, debido a que
        // se dibujan muy grandes
        // El offset lo computo dependiendo de la de la zona a la que va a pertenecer
        if(GameObject.FindGameObjectWithTag("Player") != null)
        {
            RunbotPlayer _playerScript = GameObject.FindGameObjectWithTag("Player").GetComponent<RunbotPlayer>();
            if (_playerScript.currentState != RunbotPlayer.CHARACTER_STATES.Flying)
            {
                transform.position += Vector3.up * 2.0f;
            }
            else
            {
                transform.position += Vector3.up * 3.5f;
            }

            explodeParticles.Stop();
            explodeParticles.gameObject.SetActive(false);
            photo.gameObject.SetActive(false);

            if (BravoFacebookManager.Instance != null)
            {
                // Subscribing before the request means the handler is already in place whenever
                // the picture is delivered.
                BravoFacebookManager.Instance.PictureReadyEvent += PictureReady;

                BravoFacebookManager.Instance.RequestProfilePicture(_profile.id);
            }
        }
        else
        {
            // With no Player-tagged object the mark gets the same 2-unit lift as a non-flying
            // player.
            transform.position += Vector3.up * 2.0f;

            explodeParticles.Stop();
            explodeParticles.gameObject.SetActive(false);
            photo.gameObject.SetActive(false);

            if (BravoFacebookManager.Instance != null)
            {
                BravoFacebookManager.Instance.PictureReadyEvent += PictureReady;

                BravoFacebookManager.Instance.RequestProfilePicture(_profile.id);
            }
        }
	}
	
	void Update () 
	{
        // Turns 35 degrees per second around the parent's local up axis, and is skipped while time
        // is stopped.
        if (Time.timeScale > 0)
            photo.transform.parent.Rotate(Vector3.up * 35.0f * Time.deltaTime, Space.Self);
	}

	void PictureReady( string _profileId, Texture2D _pictureTexture )
	{
		// Every mark listens to the same manager event, so each one filters by its own profile id
		// and unsubscribes only after its own picture arrives.
		if( _profileId == profile.id)
		{
			Debug.Log("[FACEBOOK] Picture ready for friend mark: " + profile.name);
			photo.gameObject.SetActive(true);
			photo.material.mainTexture = _pictureTexture;

			if (BravoFacebookManager.Instance != null)
			{
				BravoFacebookManager.Instance.PictureReadyEvent -= PictureReady;
			}
		}
	}

	void DelayedDisable()
	{
	}

	void OnDestroy()
	{
		// Covers marks that are destroyed before their picture comes back.
		if (BravoFacebookManager.Instance != null)
		{
			BravoFacebookManager.Instance.PictureReadyEvent -= PictureReady;
		}
	}

	void ColistionPoints()
	{
		// Casts 30 rays of up to 5.5 units from the mark and passes the hit points, in cast order,
		// to the line renderer.
		int _numPoints = 30;
		float _distanceFromColliders = 5.5f;
		
		Vector3 _partialVector = transform.up;
		float _angle = 360.0f/(float)_numPoints;
        
        collPoints = new List<Vector3>();

		for(int _i = 0; _i < _numPoints; _i++)
		{
			Ray _ray = new Ray(transform.position, _partialVector);
			RaycastHit _hit = new RaycastHit();
			
            if(Physics.Raycast(_ray, out _hit, _distanceFromColliders))
            {
                collPoints.Add(_hit.point);
            }

            // Each step rotates the direction by Euler angles equal to forward scaled by 12
            // (360/30).
            _partialVector = (Quaternion.Euler(transform.forward * _angle) * _partialVector);
		}

		// The vertex count equals the number of hits, so missed rays shorten the line instead of
		// leaving gaps.
		lineRenderer.SetVertexCount(collPoints.Count);

		for(int _i = 0; _i < collPoints.Count; _i++)
		{
			lineRenderer.SetPosition(_i, collPoints[_i]);
		}
	}
}
