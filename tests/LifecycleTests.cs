/*
 * Checks what ProjectUV does to a mesh over its life rather than the UV values it computes: the
 * backup and its restore, per-object mesh copies, cleanup on removal, realtime reprojection, error
 * messages and the watermark. Each test starts from SceneTest's empty scene with a camera at the
 * origin and a three-vertex triangle five units ahead carrying ProjectUV. Each test drives its own
 * frames. Restoring is judged on all four mesh arrays, not only the UVs.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class LifecycleTests : SceneTest
{
	readonly MeshFilter filter;
	readonly Mesh original;
	readonly ProjectUV projectUV;

	// A camera and a mesh in front of it with ProjectUV added; the frame is left to each test.
	public LifecycleTests()
	{
		AddCamera(Vector3.zero);
		filter = AddMesh(new Vector3(0, 0, 5), new Vector3(1, 0, 0), new Vector3(-1, 0, 0), new Vector3(0, 1, 0));
		original = filter.sharedMesh;
		projectUV = filter.gameObject.AddComponent<ProjectUV>();
	}

	/// <summary>
	/// Compares every array, so vertices added at the seam or a rewritten triangle list count as a
	/// difference too.
	/// </summary>
	static void AssertSameData(Mesh expected, Mesh actual)
	{
		Assert.Equal(expected.vertices, actual.vertices);
		Assert.Equal(expected.uv, actual.uv);
		Assert.Equal(expected.normals, actual.normals);
		Assert.Equal(expected.triangles, actual.triangles);
	}

	[Fact]
	public void RestoreBringsBackTheBackupAndTakesItAgain()
	{
		// Copied before the first frame, because that frame is when the backup is taken.
		Mesh before = (Mesh)Object.Instantiate(original);
		Engine.Frame();
		Assert.NotNull(filter.GetComponent<restoreUVs>());
		Assert.Equal(before.uv, filter.GetComponent<ProjectUV_backupDatas>().uvs);

		// Rotated so that the mesh straddles the seam and precise projection adds vertices.
		filter.transform.rotation = Quaternion.Euler(0, 90, 0);
		filter.transform.position = new Vector3(5, 0, 0);
		projectUV.mapping = ProjectUV.mapping_list.SPHERICAL;
		projectUV.precise_spherical_projection = true;
		projectUV.Project();
		// More than the three starting vertices proves the seam split happened, so the restore
		// must also remove vertices. The backup survives it, so it can be used again.
		Assert.True(original.vertices.Length > 3);

		projectUV.RestoreUVs();
		AssertSameData(before, original);
		Assert.NotNull(filter.GetComponent<ProjectUV_backupDatas>());
	}

	[Fact]
	public void InstantiatedMeshesLeaveTheOriginalUntouched()
	{
		Mesh before = (Mesh)Object.Instantiate(original);
		projectUV.instantiateMeshes = true;
		Engine.Frame();
		Assert.NotSame(original, filter.sharedMesh);

		projectUV.Project();
		AssertSameData(before, original);
		Assert.NotEqual(before.uv, filter.sharedMesh.uv);

		projectUV.instantiateMeshes = false;
		// Clearing the flag and calling the action hands the untouched original back to the
		// filter.
		projectUV.instantiateMeshesAction();
		Assert.Same(original, filter.sharedMesh);
		AssertSameData(before, original);
	}

	[Fact]
	public void DisabledBackupCannotRestore()
	{
		Engine.Frame();
		projectUV.disableBackup();
		Assert.Null(filter.GetComponent<restoreUVs>());
		Assert.Null(filter.GetComponent<ProjectUV_backupDatas>());

		projectUV.Project();
		Vector2[] projected = original.uv;
		// The stub's Debug.LogError writes to standard error, so the message is captured there.
		// The writer is put back even if RestoreUVs throws.
		TextWriter console = System.Console.Error;
		StringWriter log = new StringWriter();
		System.Console.SetError(log);
		try { projectUV.RestoreUVs(); }
		finally { System.Console.SetError(console); }
		Assert.Contains("backup datas have been deleted", log.ToString());
		Assert.Equal(projected, original.uv);
	}

	[Fact]
	public void RemovingTheComponentPutsTheOriginalBack()
	{
		Mesh before = (Mesh)Object.Instantiate(original);
		Engine.Frame();
		projectUV.Project();
		Assert.NotEqual(before.uv, original.uv);

		// DestroyImmediate removes the component at once, but the restore and the removal of both
		// helper components only show after the next frame.
		Object.DestroyImmediate(projectUV);
		Engine.Frame();
		AssertSameData(before, original);
		Assert.Null(filter.GetComponent<restoreUVs>());
		Assert.Null(filter.GetComponent<ProjectUV_backupDatas>());

		// On a root made after the mesh, the backup's own restore runs first, after seam
		// correction added vertices.
		GameObject root = new GameObject("Root");
		filter.transform.parent = root.transform;
		ProjectUV onRoot = root.AddComponent<ProjectUV>();
		Engine.Frame();
		filter.transform.rotation = Quaternion.Euler(0, 90, 0);
		filter.transform.position = new Vector3(5, 0, 0);
		onRoot.mapping = ProjectUV.mapping_list.SPHERICAL;
		onRoot.precise_spherical_projection = true;
		onRoot.Project();
		Object.DestroyImmediate(onRoot);
		Engine.Frame();
		AssertSameData(before, original);
	}

	[Fact]
	public void RealtimeProjectsWhenSomethingMoved()
	{
		Vector2[] sentinel = { new Vector2(9, 9), new Vector2(9, 9), new Vector2(9, 9) };
		Engine.Frame();
		projectUV.realtime = true;
		// U of 0.5, rather than the 0 that AddMesh set for the vertex at (0, 1, 0), shows the mesh
		// was already projected.
		Assert.Equal(0.5f, original.uv[2].x, 3);

		Application.isPlaying = true;
		filter.transform.position = new Vector3(1, 0, 5);
		Engine.Frame();
		Assert.True(original.uv[2].x > 0.5f);

		// With miniumUpdate on, a frame where nothing moved leaves the sentinel in place. Turning
		// the camera makes the next frame project again.
		projectUV.miniumUpdate = true;
		Engine.Frame();
		original.uv = sentinel;
		Engine.Frame();
		Assert.Equal(sentinel, original.uv);
		Camera.main.transform.rotation = Quaternion.Euler(0, 10, 0);
		Engine.Frame();
		Assert.NotEqual(sentinel, original.uv);
	}

	[Fact]
	public void ErrorsAreReportedAndRechecked()
	{
		Engine.Frame();
		Assert.Equal("", projectUV.error);

		GameObject child = new GameObject("Child") { isStatic = true };
		child.transform.parent = filter.transform;
		// RecheckErrors reads the hierarchy again: a static child under the object sets the error,
		// and clearing the flag clears it.
		projectUV.RecheckErrors();
		Assert.StartsWith("Static object's UV cannot be edited", projectUV.error);
		child.isStatic = false;
		projectUV.RecheckErrors();
		Assert.Equal("", projectUV.error);

		GameObject withCamera = new GameObject("With camera");
		withCamera.AddComponent<Camera>();
		ProjectUV onCamera = withCamera.AddComponent<ProjectUV>();
		GameObject withLight = new GameObject("With light");
		withLight.AddComponent<Light>();
		ProjectUV onLight = withLight.AddComponent<ProjectUV>();
		Engine.Frame();
		Assert.Equal("Project UV cannot be assigned to Camera", onCamera.error);
		Assert.Equal("Project UV cannot be assigned to Light", onLight.error);

		foreach (Camera camera in new[] { Camera.main, onCamera.GetComponent<Camera>() })
			Object.DestroyImmediate(camera.gameObject);
		// The error is read before any frame, so it was set while AddComponent ran Awake, with
		// both cameras already gone.
		Assert.Equal("The component needs at least a camera to operate.", new GameObject("Alone").AddComponent<ProjectUV>().error);
	}

	[Fact]
	public void WatermarkDrawsThePlanarTexture()
	{
		projectUV.texture = new Texture2D(512, 512);
		projectUV.tile = 2;
		projectUV.alpha_watermark = 0.3f;
		Engine.Frame();
		Assert.Empty(GUI.drawn);

		projectUV.watermark = true;
		Engine.Frame();
		projectUV.preserve_aspect_ratio = true;
		Engine.Frame();
		Texture2D square = projectUV.texture;
		projectUV.texture = new Texture2D(1024, 512);
		Engine.Frame();
		projectUV.mapping = ProjectUV.mapping_list.SPHERICAL;
		Engine.Frame();
		// Four frames gave three draws, because the spherical frame drew none. Tile 2 gives
		// texCoords 0 to 2, and alpha_watermark sets the alpha. With the ratio kept, the square
		// fills the height, 1080 wide from x 420, and the 1024x512 texture fills the width, 960
		// high from y 60.
		Assert.Equal(new[]
		{
			(new Rect(0, 0, 1920, 1080), (Texture)square, new Rect(0, 0, 2, 2), new Color(1, 1, 1, 0.3f)),
			(new Rect(420, 0, 1080, 1080), square, new Rect(0, 0, 2, 2), new Color(1, 1, 1, 0.3f)),
			(new Rect(0, 60, 1920, 960), projectUV.texture, new Rect(0, 0, 2, 2), new Color(1, 1, 1, 0.3f)),
		}, GUI.drawn);
	}
}
