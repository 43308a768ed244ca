using UnityEngine;
using System.Collections.Generic;

public class CustomSoftClip :MonoBehaviour{
	public float clipWidth = 100;
	public float clipHeight = 100;

	//Primero pongo todos los objetos a clippear en este array
	public GameObject []objectsToClip;

	//Clip rect
	private Vector4 softClipVector;
	private exSpriteBorder botf;

	//Lista de materiales de los objetos que estan en el array.
	private List<Material> materialList = new List<Material>();
	//Lista de los objetos que tienen el material a cambiar
	private List<GameObject> objectToChangeMaterial = new List<GameObject>();
	//Diccionari con el material anterior como key i el nuevo material como value.
	private Dictionary<Material, Material> dictionaryMaterial = new Dictionary<Material, Material>();

	void Start()
	{
		UpdateClip();
	}

	public void UpdateClip()
	{
		materialList.Clear();
		objectToChangeMaterial.Clear();
		dictionaryMaterial.Clear();

		softClipVector = new Vector4(transform.position.x, transform.position.y, clipWidth, clipHeight);

		//Recorro la lista de objetos para querecorrer todos sus hijos y apuntar los materiales para cambiar luego
		foreach (GameObject objectToHide in objectsToClip) 
		{
			//Me aseguro que el objeto no es null
			if(objectToHide == null)
				continue;
			//Recorro a todos sus hijos
			Transform [] objects = objectToHide.GetComponentsInChildren<Transform>(true);
			foreach ( Transform obj in objects) 
			{
				Renderer objRenderer = obj.GetComponent<Renderer> ();
				//Me aseguro que este objeto ahora i en el futuro puedo recorrer la lista y le asigno el shader y lo meto en la lista
				if (objRenderer != null) 
				{
					if(!materialList.Contains(objRenderer.sharedMaterial))
					{
						materialList.Add(objRenderer.sharedMaterial);
					}
					objectToChangeMaterial.Add(obj.gameObject);
				}
			}
		}

		//Recorro la lista de los materiales obtenidos i creo un material nuevo por cada uno i hago un assign de las prioridades asignadas a cada uno.
		for(int i = 0; i < materialList.Count;i++)
		{
			if(materialList[i] == null)
				continue;
			Material newMaterial = new Material(materialList[i]);
			//En caso que el material use el shader del text
			if(newMaterial.shader == Shader.Find("GUI/Text Shader")
			   || newMaterial.shader == Shader.Find("GUI/3D Text Shader")
			   ||  newMaterial.shader == Shader.Find("Bravo/Text Shader/Text Clipping"))
			{
				newMaterial.shader = Shader.Find("Bravo/Text Shader/Text Clipping");
			}else // En caso que el material sea una imagen
			{
				newMaterial.shader = Shader.Find("ex2D/Alpha Blended (Clipping)");
			}
			//Assigno el rectangulo por el cual se clippeara la textura o imagen
			newMaterial.SetVector("_ClipRect", softClipVector);
			//Aniado el material nuevo al diccionario.
			dictionaryMaterial.Add(materialList[i],newMaterial);
		}

		//LOs objetos que tienen algun material de los identificados se les cambiar쪠 por el nuevo material.
		foreach(GameObject go in objectToChangeMaterial)
		{
			if(go == null || go.GetComponent<Renderer>().sharedMaterial == null)
				continue;
			go.GetComponent<Renderer>().sharedMaterial = dictionaryMaterial[go.GetComponent<Renderer>().sharedMaterial];
		}
	}

	void OnDrawGizmos() {
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube(transform.position, new Vector3(clipWidth, clipHeight, 0.0f));
	}
}
