/*
 * Rewrites mesh UV coordinates so that a texture looks projected from a camera, either as a flat
 * viewport mapping or as a spherical mapping around the camera position. Start resolves the target
 * object, the camera and an optional texture, and adds a restoreUVs component that keeps the
 * original mesh data. Project then walks the MeshFilters and calls ProjectMesh on each one, which
 * writes mesh.uv and, in precise spherical mode, splits triangles at the wrap seam in
 * correctSeams. In play mode with realtime on, Update repeats the projection each frame, or only
 * when the object or camera has moved. RestoreUVs gives the saved data back, and disableBackup
 * discards it.
 */
using UnityEngine;
using System.Reflection;
using System;
using System.Collections.Generic;

[AddComponentMenu("Project UV/Project UV from Camera"), ExecuteInEditMode, System.Serializable]
public class ProjectUV : MonoBehaviour
{
	[HideInInspector]
	public static String version = "1.23";

	private String _error = "";

	[SerializeField]
	[HideInInspector]
	private bool _realtime;

	/// <summary>
	/// Turning realtime on clears precise_spherical_projection, and that setter does the reverse,
	/// so the two are never true together. Outside play mode, enabling realtime projects once right
	/// away, because Update only projects while the application is playing.
	/// </summary>
	[HideInInspector]
	public bool realtime
	{
		get
		{
			return _realtime;
		}
		set
		{
			if(value)
				precise_spherical_projection = false;

			_realtime = value;
			if(!Application.isPlaying && _realtime)
				Project();
		}
	}

	[HideInInspector]
	public enum mapping_list { PLANAR = 0, SPHERICAL = 1};
	[HideInInspector]
	public ProjectUV.mapping_list mapping = ProjectUV.mapping_list.PLANAR;

	[HideInInspector]
	[SerializeField]
	private bool _precise_spherical_projection = false;
	[HideInInspector]
	public bool precise_spherical_projection
	{
		get
		{
			return _precise_spherical_projection;
		}
		set
		{
			if(value)
				realtime = false;
			_precise_spherical_projection = value;
		}
	}
	[HideInInspector]
	public bool watermark = false;
	
	[HideInInspector]
	[SerializeField]
	private Texture2D _texture;
	/// <summary>
	/// Setting the texture also caches its width/height ratio for the aspect-preserving layout; for
	/// example, 512x256 gives 2, and a null texture gives 0.
	/// </summary>
	[HideInInspector]
	public Texture2D texture
	{
		get
		{
			return _texture;
		}
		set
		{
			_texture = value;
			if (_texture) ratio_watermark = (float)_texture.width / _texture.height;
			else ratio_watermark = 0f;
		}
	}
	
	[SerializeField]
	[HideInInspector]
	private float ratio_watermark;
	
	/// <summary>
	/// Upper radius passed to the spherical coordinates; the obj setter recomputes it as twice the
	/// diagonal of the combined mesh bounds.
	/// </summary>
	[SerializeField]
	[HideInInspector]
	private float max_radius = 50f;
	private static float min_radius = 0.1f;

	[HideInInspector]
	public bool instantiateMeshes = false;
	[HideInInspector]
	public Camera camera_projection = null;
	[HideInInspector]
	public bool preserve_aspect_ratio = false;
	[HideInInspector]
	public bool miniumUpdate = false;
	
	/// <summary>
	/// Last seen transforms of this object and the camera; Update compares them when miniumUpdate
	/// is set and skips reprojection while nothing has moved.
	/// </summary>
	private Vector3 lastTransformOPTposition;
	private Vector3 lastTransformCameraOPTposition;
	private Quaternion lastTransformOPTrotation;
	private Quaternion lastTransformCameraOPTrotation;
	/// <summary>
	/// Children are projected only if their GameObject layer equals this number, and only when the
	/// target has no MeshFilter of its own.
	/// </summary>
	[HideInInspector]
	public int layerFilter = 0;
	
	/// <summary>
	/// Multiplies every projected UV, so 2 repeats the texture twice across the view; correctSeams
	/// scales its threshold and its shift by it too.
	/// </summary>
	[HideInInspector]
	public float tile = 1f;
	[HideInInspector]
	public float alpha_watermark = 0.5f;
	[HideInInspector]
	public bool backup = true;

	[HideInInspector]
	[SerializeField]
	private GameObject _obj;
	[HideInInspector]
	public string error
	{
		get
		{
			return _error;
		}
	}
	[SerializeField]
	[HideInInspector]
	private Bounds bounds;
	/// <summary>
	/// Share of the UV width: in correctSeams, a triangle whose U values differ by more than this
	/// (times tile and the horizontal scale) is treated as crossing the spherical seam.
	/// </summary>
	[HideInInspector]
	public float precision_threshold = 0.25f;
	[HideInInspector]
	[SerializeField]
	private Camera cam;
	private bool initialized = false;


	/// <summary>
	/// Setting obj recomputes bounds over all child meshes of this component's object, in the new
	/// object's local space, and then derives max_radius. Bounds start at the origin with zero
	/// size, so the origin is always included. Example: an extent from (-1,-1,-1) to (1,1,1) has a
	/// diagonal of about 3.46, which gives max_radius of about 6.93.
	/// </summary>
	[HideInInspector]
	[SerializeField]
	private GameObject obj
	{
		get
		{
			return _obj;
		}
		set{
			_obj = value;

			Bounds bound = new Bounds(Vector3.zero, Vector3.zero);
			MeshFilter[] mfilters = this.GetComponentsInChildren<MeshFilter>();
			foreach(MeshFilter mf in mfilters)
			{
				Mesh mesh;
				if(Application.isEditor)
					mesh = mf.sharedMesh;
				else
					mesh = mf.mesh;
				
				// Each mesh's bounds are encapsulated in the target object's space.
				bound.Encapsulate(value.transform.InverseTransformPoint(mf.gameObject.transform.TransformPoint(mesh.bounds.max)));
				bound.Encapsulate(value.transform.InverseTransformPoint(mf.gameObject.transform.TransformPoint(mesh.bounds.min)));
			}
			bounds = bound;
			max_radius = (bounds.max - bounds.min).magnitude*2;
			lastTransformOPTposition = gameObject.transform.position;
			lastTransformOPTrotation = gameObject.transform.rotation;
		}
	}

	/// <summary>
	/// In the editor, a missing main camera is only stored as the error message, while a static
	/// object in the hierarchy overwrites that message and is logged.
	/// </summary>
	void Awake()
	{

		//Error detection
		if(Application.isEditor)
		{
			if(!Camera.main)
				_error = "The component needs at least a camera to operate.";

			if(checkStatic())
			{
				Debug.LogError (_error);
			}
		}
	}
	// Use this for initialization
	void Start () 
	{
		// obj is assigned first, so bounds and max_radius exist even when a later check returns
		// early.
		obj = this.gameObject;

		// Each early return leaves initialized false, so the next Project call runs Start again.
		if(this.GetComponent<Camera>())
		{
			_error = "Project UV cannot be assigned to Camera";
			return;
		}

		if(this.GetComponent<Light>())
		{
			_error = "Project UV cannot be assigned to Light";
			return;
		}

		if(checkStatic())
			return;

		// In the editor, the Start of restoreUVs snapshots the original meshes, which RestoreUVs
		// and seam correction later read back.
		if(this.gameObject.GetComponent<restoreUVs>() == null)
			this.gameObject.AddComponent<restoreUVs>();

		if(this.GetComponent<Renderer>())
		{
			if(Application.isEditor)
			{
				// An existing main texture is adopted only when no texture has been set; the
				// editor reads sharedMaterial, since Renderer.material creates a material
				// instance.
				if(this.GetComponent<Renderer>().sharedMaterial.mainTexture && !texture)
					texture = this.GetComponent<Renderer>().sharedMaterial.mainTexture as Texture2D;
			}
			else
			{
				if(this.GetComponent<Renderer>().material.mainTexture && !texture)
					texture = this.GetComponent<Renderer>().material.mainTexture as Texture2D;
			}
		}

		// Update needs the camera before any projection, for realtime enabled in play mode.
		cam = camera_projection==null ? Camera.main : camera_projection;
		initialized = true;

	}
	
	// Update is called once per frame
	void Update () 
	{
		// Per-frame projection needs play mode, realtime on, and obj and cam set by Start.
		if(obj != null && cam != null && realtime && Application.isPlaying)
		{
			if(miniumUpdate)
			{
				// Any change in the position or rotation of this object or the camera triggers one
				// projection and stores the new transforms.
				if( (lastTransformOPTposition!=this.gameObject.transform.position) || (lastTransformOPTrotation!=gameObject.transform.rotation) || (lastTransformCameraOPTposition!=cam.transform.position) || (lastTransformCameraOPTrotation!=cam.transform.rotation))
				{
					lastTransformOPTposition = this.gameObject.transform.position;
					lastTransformCameraOPTposition = cam.transform.position;
					lastTransformOPTrotation = gameObject.transform.rotation;
					lastTransformCameraOPTrotation = cam.transform.rotation;

					
					Project();
				}
			} else Project();
		}
	}
	
	
	/// <summary>
	/// Clears the message and reruns every check in Start; a problem that is still present sets the
	/// message again.
	/// </summary>
	public void RecheckErrors()
	{
		_error = "";
		Start();
	}
	public void Project () {

		// Initializes on demand when Project is called before Start has run, for example from the
		// realtime setter in the editor.
		if(!initialized) Start();


		// The camera is resolved on every call, so a change to camera_projection applies to the
		// next projection.
		cam = camera_projection==null ? Camera.main : camera_projection;
		// When the target has its own MeshFilter, only that mesh is projected and layerFilter is
		// ignored.
		MeshFilter mfilter = obj.GetComponent("MeshFilter") as MeshFilter;
		if(mfilter == null)
		{
			foreach(MeshFilter mf in this.gameObject.GetComponentsInChildren<MeshFilter>())
				if(mf.gameObject.layer==layerFilter)
					ProjectMesh(mf);
		}
		else
			ProjectMesh(mfilter);
	}

	public void instantiateMeshesAction()
	{
		// RestoreUVs clears realtime, so the flag is kept and set back before re-projecting.
		bool wasRealtime = realtime;
		if(backup) RestoreUVs();
		_realtime = wasRealtime;
		if(realtime) Project();
	}

	public void RestoreUVs()
	{
		if(!backup)
		{
			Debug.LogError("ProjectUV backup datas have been deleted. You cannot use RestoreUVs method anymore...");
			return;
		}
		restoreUVs rs = this.GetComponent<restoreUVs>();
		if(rs==null) return;
		if(realtime) _realtime = false;
		rs.Restore();
		rs.Backup();
	}

	public void disableBackup()
	{
		this.backup = false;

		restoreUVs rs = this.gameObject.GetComponent<restoreUVs>();
		if(rs!=null)
			UnityEngine.Object.DestroyImmediate(rs);


		ProjectUV_backupDatas[] backup_datas = this.gameObject.GetComponentsInChildren<ProjectUV_backupDatas>();
		if(backup_datas!=null)
		foreach(ProjectUV_backupDatas backup_data in backup_datas)
		{
			UnityEngine.Object.DestroyImmediate(backup_data);
		}
	}

	/// <summary>
	/// Computes one UV per vertex from its world position as cam sees it, and writes them all to
	/// mesh.uv in one assignment; in the editor this edits the shared mesh asset.
	/// </summary>
	void ProjectMesh (MeshFilter mfilter)
	{
		Mesh mesh;
		if(Application.isEditor)
			mesh = mfilter.sharedMesh;
		else
			mesh = mfilter.mesh;

		//backup vertices uv coordinates for seam corrections routine (not on startup or may provoke dramatic droppings)
		if(precise_spherical_projection && mapping == mapping_list.SPHERICAL && backup)
			this.GetComponent<restoreUVs>().RestoreForSeamsCorrection(mfilter);


		Vector3[] points = mesh.vertices;
		Vector2[] uvs = new Vector2[points.Length];
		
		// View ratio used for aspect preservation; for example, a 1920x1080 view gives about 1.78.
		Vector2 gameViewSize = GetMainGameViewSize();
		float gameViewRatio = gameViewSize.x / gameViewSize.y;

		//converting cartesian coordinates to spherical ones (polar, elevation, radius)
		SphericalCoordinates newSphericalCoordinates = new SphericalCoordinates(cam.transform.position, min_radius, max_radius, 0.0F, Mathf.PI*2, -Mathf.PI, Mathf.PI);
		SphericalCoordinates newSphericalCoordinatesTmp;
		//used to apply texture ratio on picture if needed

		Vector3 scale_ratio = Vector3.one;

		//projecting each vertices
		for (var i = 0;i < uvs.Length; i++) 
		{
			Vector3 point_proj;
			float wRatio = 0f;
			float hRatio = 0f;

			//if we keep aspect ratio of user texture (important for "watermark and notification" sake)
			if(preserve_aspect_ratio && texture!=null)
			{
				// Fits the texture inside the view: a texture narrower than the view keeps the
				// full height, and a wider one keeps the full width. Example: a 1920x1080 view
				// with texture ratio 1 gives wRatio 1080, hRatio 1080 and scale_ratio (1.78, 1,
				// 1).
				if(ratio_watermark < gameViewRatio)
				{
					wRatio = ratio_watermark*gameViewSize.y;
					hRatio = gameViewSize.y;
				}else if(ratio_watermark > gameViewRatio)
				{
					wRatio = gameViewSize.x;
					hRatio = gameViewSize.x / ratio_watermark;
				}else
				{
					wRatio = gameViewSize.x;
					hRatio = gameViewSize.y;
				}

				scale_ratio = new Vector3(gameViewSize.x / wRatio, gameViewSize.y / hRatio, 1);

				switch(mapping)
				{
				case mapping_list.PLANAR:
				default:
					point_proj = cam.WorldToViewportPoint(mfilter.gameObject.transform.TransformPoint(points[i]));
					// Viewport offset of the centred rectangle; subtracting it and then scaling
					// maps that rectangle to UV 0..1. In the example, midscreen.x =
					// (1920-1080)/2/1920 ≈ 0.219, so viewport x 0.219 gives U 0 and 0.781 gives U
					// 1.
					Vector2 midscreen = new Vector2((gameViewSize.x - wRatio)*0.5f / gameViewSize.x, (gameViewSize.y - hRatio)*0.5f / gameViewSize.y);
					point_proj = new Vector3(point_proj.x - midscreen.x, point_proj.y - midscreen.y, point_proj.z);
					point_proj = Vector3.Scale(point_proj, scale_ratio);
					break;
					
				case mapping_list.SPHERICAL:
					// Spherical mode works in the camera's local space: U is 1 minus polar divided
					// by 2π, and V is elevation divided by π.
					newSphericalCoordinatesTmp = newSphericalCoordinates.FromCartesian(cam.transform.InverseTransformPoint(mfilter.gameObject.transform.TransformPoint(points[i])));
					point_proj = new Vector3(1-newSphericalCoordinatesTmp.polar / (Mathf.PI*2), newSphericalCoordinatesTmp.elevation / Mathf.PI, 0);
					point_proj = Vector3.Scale(point_proj, scale_ratio);
					break;
				}
			}
			else
			{
				switch(mapping)
				{
				case mapping_list.PLANAR:
				default:
					point_proj = cam.WorldToViewportPoint(mfilter.gameObject.transform.TransformPoint(points[i]));
					break;
					
				case mapping_list.SPHERICAL:
					newSphericalCoordinatesTmp = newSphericalCoordinates.FromCartesian(cam.transform.InverseTransformPoint(mfilter.gameObject.transform.TransformPoint(points[i])));
					// Here 0.5 is added to V, so elevation 0 gives V 0.5.
					point_proj = new Vector3(1-newSphericalCoordinatesTmp.polar / (Mathf.PI*2), (newSphericalCoordinatesTmp.elevation / Mathf.PI) + 0.5f, 0);
					break;
				}
			}

			// Tiling scales the whole vector; its z part is dropped when the Vector2 is built.
			point_proj *= tile;
			
			uvs[i] = new Vector2(point_proj.x, point_proj.y);
		}
		// mesh.uv needs one entry per vertex, which holds because uvs was sized from the vertex
		// array.
		mesh.uv = uvs;

		// Seam correction runs after the UVs are written, because it reads them back from the
		// mesh.
		if(precise_spherical_projection && mapping == mapping_list.SPHERICAL && backup)
			correctSeams(mfilter, scale_ratio);
	}
	
	/// <summary>
	/// For each triangle whose U values span more than the threshold, the vertex on the high-U side
	/// is duplicated with U shifted down by one full width (tile*scale_ratio.x), and the triangle
	/// is pointed at the copy. Copies are appended after the original vertices, so a copy's index
	/// is the original vertex count plus its position in newVertices.
	/// </summary>
	void correctSeams (MeshFilter mfilter, Vector3 scale_ratio)
	{
		Mesh mesh;
		if(Application.isEditor)
			mesh = mfilter.sharedMesh;
		else
			mesh = mfilter.mesh;

		List<Vector3> newVertices = new List<Vector3>();
		List<Vector2> newUVs = new List<Vector2>();
		List<Vector3> newNormals = new List<Vector3>();
		List<int> newTriangles = new List<int>();

		int i;
		
		for(i=0; i< mesh.triangles.Length; i+=3)
		{
			Dictionary<string, Vector3> tmpVertices = new Dictionary<string, Vector3>();
			Dictionary<string, Vector2> tmpUvs = new Dictionary<string, Vector2>();
			Dictionary<string, Vector3> tmpNorm = new Dictionary<string, Vector3>();
			
			tmpUvs.Add("uv1", mesh.uv[mesh.triangles[i]]);
			tmpUvs.Add("uv2", mesh.uv[mesh.triangles[i+1]]);
			tmpUvs.Add("uv3", mesh.uv[mesh.triangles[i+2]]);

			tmpVertices.Add("v1", mesh.vertices[mesh.triangles[i]]);
			tmpVertices.Add("v2", mesh.vertices[mesh.triangles[i+1]]);
			tmpVertices.Add("v3", mesh.vertices[mesh.triangles[i+2]]);
			
			tmpNorm.Add("n1", mesh.normals[mesh.triangles[i]]);
			tmpNorm.Add("n2", mesh.normals[mesh.triangles[i+1]]);
			tmpNorm.Add("n3", mesh.normals[mesh.triangles[i+2]]);

			int uv1modifiedIndex = -1;
			int uv2modifiedIndex = -1;
			int uv3modifiedIndex = -1;

			// Example with tile 1, scale 1 and threshold 0.25: U values 0.05, 0.95 and 0.10 fail
			// the span test, and uv2 - uv1 = 0.9, so vertex 2 gets a copy with U -0.05. The later
			// checks compare against that shifted value, and the other two vertices stay
			// unchanged.
			if(Mathf.Abs(tmpUvs["uv2"].x - tmpUvs["uv1"].x) > precision_threshold*tile*scale_ratio.x
			   || Mathf.Abs(tmpUvs["uv3"].x - tmpUvs["uv2"].x) > precision_threshold*tile*scale_ratio.x
			   || Mathf.Abs(tmpUvs["uv1"].x - tmpUvs["uv3"].x) > precision_threshold*tile*scale_ratio.x)
			{
				if(tmpUvs["uv2"].x - tmpUvs["uv1"].x > precision_threshold*tile*scale_ratio.x)
				{
					tmpUvs["uv2"] = new Vector2(tmpUvs["uv2"].x-1*tile*scale_ratio.x, tmpUvs["uv2"].y);

					newUVs.Add(tmpUvs["uv2"]);
					newNormals.Add(tmpNorm["n2"]);
					uv2modifiedIndex = newVertices.Count;
					newVertices.Add(tmpVertices["v2"]);
				}else if(tmpUvs["uv1"].x - tmpUvs["uv2"].x > precision_threshold*tile*scale_ratio.x)
				{
					tmpUvs["uv1"] = new Vector2(tmpUvs["uv1"].x-1*tile*scale_ratio.x, tmpUvs["uv1"].y);

					newUVs.Add(tmpUvs["uv1"]);
					newNormals.Add(tmpNorm["n1"]);
					uv1modifiedIndex = newVertices.Count;
					newVertices.Add(tmpVertices["v1"]);
				}

				// These checks read tmpUvs after any earlier shift, so a vertex that was already
				// shifted is compared at its new U.
				if(tmpUvs["uv3"].x - tmpUvs["uv2"].x > precision_threshold*tile*scale_ratio.x)				
				{
					tmpUvs["uv3"] = new Vector2(tmpUvs["uv3"].x-1*tile*scale_ratio.x, tmpUvs["uv3"].y);
					
					newUVs.Add(tmpUvs["uv3"]);
					newNormals.Add(tmpNorm["n3"]);
					uv3modifiedIndex = newVertices.Count;
					newVertices.Add(tmpVertices["v3"]);
				}else if(tmpUvs["uv2"].x - tmpUvs["uv3"].x > precision_threshold*tile*scale_ratio.x)
				{
					tmpUvs["uv2"] = new Vector2(tmpUvs["uv2"].x-1*tile*scale_ratio.x, tmpUvs["uv2"].y);
					
					newUVs.Add(tmpUvs["uv2"]);
					newNormals.Add(tmpNorm["n2"]);
					uv2modifiedIndex = newVertices.Count;
					newVertices.Add(tmpVertices["v2"]);
				}

				if(tmpUvs["uv1"].x - tmpUvs["uv3"].x > precision_threshold*tile*scale_ratio.x)
				{
					tmpUvs["uv1"] = new Vector2(tmpUvs["uv1"].x-1*tile*scale_ratio.x, tmpUvs["uv1"].y);
					
					newUVs.Add(tmpUvs["uv1"]);
					newNormals.Add(tmpNorm["n1"]);
					uv1modifiedIndex = newVertices.Count;
					newVertices.Add(tmpVertices["v1"]);
				}else if(tmpUvs["uv3"].x - tmpUvs["uv1"].x > precision_threshold*tile*scale_ratio.x)
				{
					tmpUvs["uv3"] = new Vector2(tmpUvs["uv3"].x-1*tile*scale_ratio.x, tmpUvs["uv3"].y);
					
					newUVs.Add(tmpUvs["uv3"]);
					newNormals.Add(tmpNorm["n3"]);
					uv3modifiedIndex = newVertices.Count;
					newVertices.Add(tmpVertices["v3"]);
				}

				// Shifted corners point into the appended block, and the other corners keep their
				// original index.
				newTriangles.Add(uv1modifiedIndex > -1 ? mesh.vertices.Length + uv1modifiedIndex : mesh.triangles[i]);
				newTriangles.Add(uv2modifiedIndex > -1 ? mesh.vertices.Length + uv2modifiedIndex : mesh.triangles[i+1]);
				newTriangles.Add(uv3modifiedIndex > -1 ? mesh.vertices.Length + uv3modifiedIndex : mesh.triangles[i+2]);
			}
			else
			{
				newTriangles.Add(mesh.triangles[i]);
				newTriangles.Add(mesh.triangles[i+1]);
				newTriangles.Add(mesh.triangles[i+2]);
			}
		}
		
		List<Vector3> concatVert = new List<Vector3>();
		concatVert.AddRange(mesh.vertices);
		concatVert.AddRange(newVertices);

		List<Vector2> concatUV = new List<Vector2>();
		concatUV.AddRange(mesh.uv);
		concatUV.AddRange(newUVs);

		List<Vector3> concatNorm = new List<Vector3>();
		concatNorm.AddRange(mesh.normals);
		concatNorm.AddRange(newNormals);

		// Clear removes all vertex and index data first, so the longer vertex arrays can be set
		// without meeting old triangles; triangles come last, so every index refers to an existing
		// vertex.
		mesh.Clear();
		mesh.vertices = concatVert.ToArray();
		mesh.uv = concatUV.ToArray();
		mesh.normals = concatNorm.ToArray();	
		mesh.triangles = newTriangles.ToArray();
	}


	/// <summary>
	/// For planar mapping with watermark on, draws the texture as a translucent overlay,
	/// letterboxed the same way as ProjectMesh when aspect is preserved; tile repeats it through
	/// the texture coordinates, which need wrapMode Repeat.
	/// </summary>
	void OnGUI()
	{
		if(!texture || !watermark || mapping == mapping_list.SPHERICAL)
			return;

		float wRatio = 0;
		float hRatio = 0;
		
		Vector2 gameViewSize = new Vector2(Screen.width, Screen.height);
		float gameViewRatio = gameViewSize.x / gameViewSize.y;
		if(preserve_aspect_ratio)
		{
			if(ratio_watermark < gameViewRatio)
			{
				wRatio = ratio_watermark*gameViewSize.y;
				hRatio = gameViewSize.y;
			}else
			if(ratio_watermark > gameViewRatio)
			{
				wRatio = gameViewSize.x;
				hRatio = gameViewSize.x / ratio_watermark;
			}else
			{
				wRatio = gameViewSize.x;
				hRatio = gameViewSize.y;
			}
		}
		// The previous GUI colour is saved and restored afterwards, so the watermark alpha does
		// not carry over to other GUI drawing.
		Color old_color = GUI.color;
		GUI.color = new Color(1,1,1,alpha_watermark);
		texture.wrapMode = TextureWrapMode.Repeat;

		if(preserve_aspect_ratio)
			GUI.DrawTextureWithTexCoords(new Rect((gameViewSize.x - wRatio)*0.5f, (gameViewSize.y - hRatio)*0.5f, wRatio, hRatio), texture, new Rect(0, 0, tile, tile));
		else
			GUI.DrawTextureWithTexCoords(new Rect(0, 0, gameViewSize.x, gameViewSize.y), texture, new Rect(0, 0, tile, tile));


		GUI.color = old_color;
	}

	/// <summary>
	/// In the editor, the main Game view size is read by reflection from the non-public static
	/// UnityEditor.GameView.GetSizeOfMainGameView; in a built player, the Screen size is used.
	/// </summary>
	static private Vector2 GetMainGameViewSize()
	{
		if(Application.isEditor)
		{
			Type T = Type.GetType("UnityEditor.GameView,UnityEditor");
			MethodInfo GetSizeOfMainGameView = T.GetMethod("GetSizeOfMainGameView",BindingFlags.NonPublic | BindingFlags.Static);
			return (Vector2)GetSizeOfMainGameView.Invoke(null,null);
		}else
		{
			return new Vector2(Screen.width, Screen.height);
		}
	}


	/// <summary>
	/// Returns true and sets the error message at the first static object found, this object
	/// included.
	/// </summary>
	private bool checkStatic ()
	{
		Transform[] ChildrenWithStatic = this.GetComponentsInChildren<Transform>();
		foreach(Transform T in ChildrenWithStatic)
		{
			if(T.gameObject.isStatic)
			{
				_error = "Static object's UV cannot be edited. Please uncheck \"Static\" property of all objects and sub-objects to be able to use this component.";
				return true;
			}
		}
		return false;
	}
}
