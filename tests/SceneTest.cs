using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in keeps its scene in static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test on an empty scene in the editor, not playing, on a 1920x1080 screen.
/// </summary>
public abstract class SceneTest
{
	// Half the height of the view at depth 5 with the default field of view of 60 degrees.
	protected static readonly float halfHeightAt5 = 5 * (float)System.Math.Tan(System.Math.PI / 6);

	protected SceneTest()
	{
		foreach (GameObject gameObject in Engine.scene.ToArray())
			Object.DestroyImmediate(gameObject);
		GUI.drawn.Clear();
		Application.isEditor = true;
		Application.isPlaying = false;
		Screen.width = 1920;
		Screen.height = 1080;
	}

	protected static Camera AddCamera(Vector3 position)
	{
		Camera camera = new GameObject("Camera").AddComponent<Camera>();
		camera.transform.position = position;
		return camera;
	}

	/// <summary>
	/// A mesh object at position whose local vertices make triangles three by three.
	/// </summary>
	protected static MeshFilter AddMesh(Vector3 position, params Vector3[] vertices)
	{
		GameObject gameObject = new GameObject("Mesh");
		gameObject.transform.position = position;
		MeshFilter filter = gameObject.AddComponent<MeshFilter>();
		filter.sharedMesh = new Mesh
		{
			vertices = vertices,
			uv = vertices.Select(v => new Vector2(v.x, v.y)).ToArray(),
			normals = vertices.Select(v => new Vector3(0, 0, -1)).ToArray(),
			triangles = Enumerable.Range(0, vertices.Length).ToArray(),
		};
		return filter;
	}

	protected static void AssertUV(float u, float v, Vector2 uv)
	{
		Assert.Equal(u, uv.x, 3);
		Assert.Equal(v, uv.y, 3);
	}
}
