/*
 * Snapshots and restores the original mesh data of every MeshFilter under a ProjectUV object,
 * keeping each copy in a ProjectUV_backupDatas on that filter's GameObject. Backup runs in the
 * editor on Start and again after each restore. Restore writes the copies back and destroys them.
 * RestoreForSeamsCorrection writes one filter's copy back without destroying it, so each seam
 * split starts from the unsplit mesh. When the ProjectUV is removed in the editor, this component
 * restores and removes itself.
 */
using UnityEngine;

[ExecuteInEditMode]
[System.Serializable]
public class restoreUVs : MonoBehaviour {

	/// <summary>
	/// Filters captured by the last Backup; Restore touches only these and sets the field to null
	/// when done.
	/// </summary>
	[SerializeField]
	private MeshFilter[] mf;

	// Use this for initialization
	void Start () 
	{
		hideFlags = HideFlags.HideInInspector;	

		if(Application.isEditor)
		if(this.GetComponentsInChildren<ProjectUV_backupDatas>().Length == 0)	Backup();
	}
	
	// Update is called once per frame
	void Update () 
	{
		//only in editor mode
		if(Application.isEditor)
		{
			if(this.gameObject.GetComponent<ProjectUV>()==null)
			{
				Restore();
				DestroyImmediate(this);
			}
		}
	}

	public void Backup()
	{
		// Nothing is captured while any backup component exists below, so a second Backup cannot
		// replace the original data with projected data.
		if(this.GetComponentsInChildren<ProjectUV_backupDatas>().Length == 0)
		{
			mf = this.gameObject.GetComponentsInChildren<MeshFilter>();
			if(mf==null) return;
			foreach(MeshFilter m in mf)
			{
				ProjectUV_backupDatas backup_datas = m.gameObject.GetComponent<ProjectUV_backupDatas>();
				if(backup_datas == null)
					backup_datas = m.gameObject.AddComponent<ProjectUV_backupDatas>();
				backup_datas.triangles = m.sharedMesh.triangles;
				backup_datas.vertices = m.sharedMesh.vertices;
				backup_datas.normals = m.sharedMesh.normals;
				// With instantiateMeshes, the original asset is kept and the filter gets a copy,
				// so projection edits the copy; the UVs are read after the swap.
				if(this.GetComponent<ProjectUV>().instantiateMeshes)
				{
					backup_datas.mesh = m.sharedMesh;
					m.sharedMesh = (Mesh) Instantiate(m.sharedMesh);
				}
				backup_datas.uvs = m.sharedMesh.uv;
			}

		}
	}
	public void Restore()
	{
		if(mf==null 
		   || this.gameObject.GetComponentsInChildren<ProjectUV_backupDatas>()==null) 
			return;
		ProjectUV_backupDatas backup_datas;
		foreach(MeshFilter m in mf)
		{
			backup_datas = m.gameObject.GetComponent<ProjectUV_backupDatas>();
			// A filter without backup data is skipped; later filters are still restored.
			if(backup_datas==null)continue;

			if(Application.isEditor)
			{
				if(backup_datas.vertices != null)
				{
					m.sharedMesh.triangles = new int[3];
				}
				m.sharedMesh.vertices = backup_datas.vertices;
				if(backup_datas.uvs != null)
				{
					m.sharedMesh.uv = backup_datas.uvs;
				}
				if(backup_datas.normals != null)
				{
					m.sharedMesh.normals = backup_datas.normals;
				}
				if(backup_datas.triangles != null)
				{
					m.sharedMesh.triangles = backup_datas.triangles;
				}
			}else
			{
				if(backup_datas.vertices != null)
				{
					m.mesh.triangles = new int[3];
				}
				m.mesh.vertices = backup_datas.vertices;
				if(backup_datas.uvs != null)
				{
					m.mesh.uv = backup_datas.uvs;
				}
				if(backup_datas.normals != null)
				{
					m.mesh.normals = backup_datas.normals;
				}
				if(backup_datas.triangles != null)
				{
					m.mesh.triangles = backup_datas.triangles;
				}
			}

			// If the mesh was instantiated, the filter goes back to the original asset.
			if(backup_datas.mesh!=null)
			{
				m.sharedMesh = backup_datas.mesh;
			}

			DestroyImmediate(backup_datas);
		}
		mf = null;
	}

	public void RestoreForSeamsCorrection(MeshFilter mfilter)
	{
		// Does nothing unless a Backup has run and this filter still has its backup component.
		if(mf==null 
		   || mfilter.gameObject.GetComponent<ProjectUV_backupDatas>() == null) 
			return;
		ProjectUV_backupDatas backup_datas = mfilter.gameObject.GetComponent<ProjectUV_backupDatas>();
		if(backup_datas==null) return;
		if(Application.isEditor)
		{
			if(backup_datas.vertices != null)
			{
				mfilter.sharedMesh.triangles = new int[3];
			}
			if(backup_datas.vertices != null)
			{
				mfilter.sharedMesh.vertices = backup_datas.vertices;
			}
			if(backup_datas.uvs != null)
			{
				mfilter.sharedMesh.uv = backup_datas.uvs;
			}
			if(backup_datas.normals != null)
			{
				mfilter.sharedMesh.normals = backup_datas.normals;
			}
			if(backup_datas.triangles != null)
			{
				mfilter.sharedMesh.triangles = backup_datas.triangles;
			}
		}else
		{
			if(backup_datas.vertices != null)
			{
				mfilter.mesh.triangles = new int[3];
			}
			if(backup_datas.vertices != null)
			{
				mfilter.mesh.vertices = backup_datas.vertices;
			}
			if(backup_datas.uvs != null)
			{
				mfilter.mesh.uv = backup_datas.uvs;
			}
			if(backup_datas.normals != null)
			{
				mfilter.mesh.normals = backup_datas.normals;
			}
			if(backup_datas.triangles != null)
			{
				mfilter.mesh.triangles = backup_datas.triangles;
			}
		}
	}
}
