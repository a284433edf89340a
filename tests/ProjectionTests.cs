/*
 * Checks the UVs ProjectUV computes, with each test building its own camera and meshes before
 * projecting. Expected values are worked from the stub camera's perspective: at depth 5 the view
 * reaches halfHeightAt5, about 2.887, above and below its centre, and 1920/1080 times that to each
 * side. Planar results are checked against those viewport positions, spherical ones against angles
 * seen from the camera. Other tests cover the layer filter, the choice of camera, the material's
 * texture and its ratio, and a built player.
 */
using UnityEngine;
using Xunit;

public class ProjectionTests : SceneTest
{
	static ProjectUV AddProjectUV(MeshFilter filter)
	{
		ProjectUV projectUV = filter.gameObject.AddComponent<ProjectUV>();
		Engine.Frame();
		return projectUV;
	}

	[Fact]
	public void PlanarProjectionGivesViewportPositionsTimesTile()
	{
		AddCamera(Vector3.zero);
		MeshFilter filter = AddMesh(new Vector3(0, 0, 5), Vector3.zero, new Vector3(1, 1, 0), new Vector3(-1, 0, 0));
		ProjectUV projectUV = AddProjectUV(filter);

		projectUV.Project();
		Vector2[] uvs = filter.sharedMesh.uv;
		// One unit off-axis at depth 5 moves V by 1 / (2 * 2.887), about 0.173, and U by 0.173 *
		// 1080 / 1920, about 0.097.
		float offAxis = 1 / (2 * halfHeightAt5);
		AssertUV(0.5f, 0.5f, uvs[0]);
		AssertUV(0.5f + offAxis * 1080 / 1920, 0.5f + offAxis, uvs[1]);

		projectUV.tile = 2;
		projectUV.Project();
		// Tile 2 doubles every coordinate: the centre becomes (1, 1) and about (0.597, 0.673)
		// becomes about (1.195, 1.346).
		AssertUV(1, 1, filter.sharedMesh.uv[0]);
		AssertUV(1 + offAxis * 1080 / 960, 1 + offAxis * 2, filter.sharedMesh.uv[1]);
	}

	[Fact]
	public void WithoutMeshOnTheRootOnlyChildrenOnTheLayerAreProjected()
	{
		AddCamera(Vector3.zero);
		GameObject root = new GameObject("Root");
		MeshFilter onLayer = AddMesh(new Vector3(0, 0, 5), Vector3.zero, Vector3.zero, Vector3.zero);
		MeshFilter offLayer = AddMesh(new Vector3(0, 0, 5), Vector3.zero, Vector3.zero, Vector3.zero);
		onLayer.transform.parent = root.transform;
		offLayer.transform.parent = root.transform;
		onLayer.gameObject.layer = 3;
		ProjectUV projectUV = root.AddComponent<ProjectUV>();
		projectUV.layerFilter = 3;
		Engine.Frame();

		projectUV.Project();
		AssertUV(0.5f, 0.5f, onLayer.sharedMesh.uv[0]);
		// The off-layer mesh keeps the (0, 0) AddMesh gave its first vertex, while the mesh on
		// layer 3 gets the view's centre.
		AssertUV(0, 0, offLayer.sharedMesh.uv[0]);
	}

	[Fact]
	public void SphericalMappingFollowsPolarAngleAndElevation()
	{
		AddCamera(Vector3.zero);
		MeshFilter filter = AddMesh(Vector3.zero, new Vector3(0, 0, 2), new Vector3(0, 2, 0), new Vector3(-2, 0, 0));
		ProjectUV projectUV = AddProjectUV(filter);
		projectUV.mapping = ProjectUV.mapping_list.SPHERICAL;

		projectUV.Project();
		Vector2[] uvs = filter.sharedMesh.uv;
		// A point along +z gets U 0.75 and one along -x gets U 0.5, both at V 0.5 on the horizon.
		// Straight up gives V 1.
		AssertUV(0.75f, 0.5f, uvs[0]);
		Assert.Equal(1, uvs[1].y, 3);
		AssertUV(0.5f, 0.5f, uvs[2]);

		// A square texture on a 1920x1080 view scales U by the view's ratio; V has no offset.
		projectUV.texture = new Texture2D(256, 256);
		projectUV.preserve_aspect_ratio = true;
		projectUV.Project();
		// The ratio 1920 / 1080 turns 0.75 into about 1.333.
		AssertUV(0.75f * 1920 / 1080, 0, filter.sharedMesh.uv[0]);
	}

	[Fact]
	public void PreciseSphericalProjectionDuplicatesSeamVertices()
	{
		AddCamera(Vector3.zero);
		// Across the seam on the camera's +x side: U near 1, near 0, near 1.
		Vector3[] vertices = { new Vector3(5, 0, 1), new Vector3(5, 0, -1), new Vector3(5, 1, 0.5f) };
		MeshFilter filter = AddMesh(Vector3.zero, vertices);
		ProjectUV projectUV = AddProjectUV(filter);
		projectUV.mapping = ProjectUV.mapping_list.SPHERICAL;
		projectUV.precise_spherical_projection = true;

		projectUV.Project();
		Mesh mesh = filter.sharedMesh;
		Vector2[] uvs = mesh.uv;
		// The first and third vertices, both with U near 1, are copied to the end. The triangle
		// now uses the copies, whose U is lowered by one so that it no longer spans the whole
		// texture.
		Assert.Equal(new[] { vertices[0], vertices[1], vertices[2], vertices[0], vertices[2] }, mesh.vertices);
		Assert.Equal(new[] { 3, 1, 4 }, mesh.triangles);
		Assert.Equal(5, mesh.normals.Length);
		Assert.True(uvs[0].x > 0.9f && uvs[1].x < 0.1f);
		AssertUV(uvs[0].x - 1, uvs[0].y, uvs[3]);
		AssertUV(uvs[2].x - 1, uvs[2].y, uvs[4]);

		projectUV.Project();
		// A second projection leaves the split mesh at five vertices and one triangle.
		Assert.Equal(5, mesh.vertices.Length);
		Assert.Equal(3, mesh.triangles.Length);
	}

	[Fact]
	public void PreciseSphericalProjectionAndRealtimeExcludeEachOther()
	{
		AddCamera(Vector3.zero);
		ProjectUV projectUV = AddProjectUV(AddMesh(new Vector3(0, 0, 5), Vector3.zero, Vector3.zero, Vector3.zero));

		projectUV.realtime = true;
		projectUV.precise_spherical_projection = true;
		Assert.False(projectUV.realtime);
		projectUV.realtime = true;
		Assert.False(projectUV.precise_spherical_projection);
	}

	[Fact]
	public void ProjectsFromTheProjectionCameraElseTheMainCamera()
	{
		AddCamera(Vector3.zero);
		Camera side = AddCamera(new Vector3(1, 0, 0));
		MeshFilter filter = AddMesh(new Vector3(0, 0, 5), Vector3.zero, Vector3.zero, Vector3.zero);
		ProjectUV projectUV = AddProjectUV(filter);

		projectUV.camera_projection = side;
		projectUV.Project();
		// Seen from the camera at x 1, the vertex is one unit to the left, so U is 0.5 - 0.097,
		// about 0.403. With no projection camera, the main camera at the origin gives 0.5.
		Assert.Equal(0.5f - 1 / (2 * halfHeightAt5) * 1080 / 1920, filter.sharedMesh.uv[0].x, 3);
		projectUV.camera_projection = null;
		projectUV.Project();
		Assert.Equal(0.5f, filter.sharedMesh.uv[0].x, 3);
	}

	[Fact]
	public void TextureComesFromTheMaterialAndPreservesItsRatio()
	{
		AddCamera(Vector3.zero);
		float h = halfHeightAt5;
		MeshFilter filter = AddMesh(new Vector3(0, 0, 5), new Vector3(-h, -h, 0), new Vector3(h, h, 0), Vector3.zero);
		Texture2D square = new Texture2D(512, 512);
		filter.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material { mainTexture = square };
		ProjectUV projectUV = AddProjectUV(filter);
		// The frame run by AddProjectUV took the texture from the renderer's material.
		Assert.Same(square, projectUV.texture);

		// The square fills the view's height, centred: its edges are U 0 and 1.
		projectUV.preserve_aspect_ratio = true;
		projectUV.Project();
		AssertUV(0, 0, filter.sharedMesh.uv[0]);
		// The vertices at -h and +h reach viewport U 0.5 minus and plus 0.281. Keeping the
		// square's ratio stretches U by 1920 / 1080 about the centre, giving 0 and 1.
		AssertUV(1, 1, filter.sharedMesh.uv[1]);
	}

	[Fact]
	public void BuiltPlayerProjectsIntoTheFiltersOwnMeshOnTheScreensSize()
	{
		Application.isEditor = false;
		Application.isPlaying = true;
		Screen.width = 1000;
		Screen.height = 500;
		AddCamera(Vector3.zero);
		float h = halfHeightAt5;
		MeshFilter filter = AddMesh(new Vector3(0, 0, 5), Vector3.zero, new Vector3(h, h, 0), Vector3.zero);
		Mesh shared = filter.sharedMesh;
		ProjectUV projectUV = AddProjectUV(filter);
		projectUV.texture = new Texture2D(64, 64);
		projectUV.preserve_aspect_ratio = true;

		projectUV.Project();
		Assert.NotSame(shared, filter.mesh);
		// On a 1000x500 screen the vertex at (h, h) reaches viewport (0.75, 1), and a square
		// texture doubles U about the centre to 1. The filter's own copy received these UVs, while
		// the shared mesh keeps the (h, h) AddMesh gave it.
		AssertUV(1, 1, filter.mesh.uv[1]);
		AssertUV(h, h, shared.uv[1]);
	}
}
