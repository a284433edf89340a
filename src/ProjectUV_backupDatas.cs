/*
 * Holds one filter's original vertices, normals, UVs and triangles, plus the original mesh asset
 * when meshes were instantiated. In the editor it checks each frame for a ProjectUV under its
 * root; once there is none, it writes the stored data back into its filter's mesh and removes
 * itself.
 */
using UnityEngine;

[ExecuteInEditMode, System.Serializable]
public class ProjectUV_backupDatas : MonoBehaviour {

	public Vector2[] uvs;
	public Mesh mesh;
	public Vector3[] normals;
	public Vector3[] vertices;
	public int[] triangles;

	// Use this for initialization

	void Start () 
	{
		// Hidden in the Inspector; restoreUVs creates, fills and destroys it.
		hideFlags = HideFlags.HideInInspector;	
	}

	void Update()
	{
		if(!Application.isEditor) return;

		ProjectUV PUV = transform.root.GetComponentInChildren<ProjectUV>();
		if(!PUV)
		{
			MeshFilter MF = GetComponent<MeshFilter>();
			if(MF!=null)
			{
				if(vertices != null)
				{
					// Triangles are replaced by a minimal array first, so that existing indices never
					// point past the new vertex count.
					if(Application.isEditor)
						MF.sharedMesh.triangles = new int[3];
					else
						MF.mesh.triangles = new int[3];
					if(Application.isEditor)
						MF.sharedMesh.vertices = vertices;
					else
						MF.mesh.vertices = vertices;
				}
				if(uvs != null)
				{
					if(Application.isEditor)
						MF.sharedMesh.uv = uvs;	
					else
						MF.mesh.uv = uvs;
				}
				if(normals != null)
				{
					if(Application.isEditor)
						MF.sharedMesh.normals = normals;
					else
						MF.mesh.normals = normals;
				}
				if(triangles != null)
				{
					if(Application.isEditor)
						MF.sharedMesh.triangles = triangles;
					else
						MF.mesh.triangles = triangles;
				}

				// The original mesh asset is reattached last, after the copy has been overwritten.
				if(mesh)
				{
					if(Application.isEditor)
						MF.sharedMesh = mesh;
					else
						MF.mesh = mesh;
				}
			}

			DestroyImmediate(this);
		}
	}
}
