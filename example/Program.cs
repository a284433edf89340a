// The host's part: builds a scene through the engine stand-in, adds ProjectUV and drives it as the
// editor, play mode and the user would.
using System.Linq;
using UnityEngine;

static class Program
{
	/// <summary>
	/// Prints each UV pair in vertex order, rounded to at most three decimals.
	/// </summary>
	static void Print(string what, Mesh mesh) =>
		Debug.Log(what + ": " + string.Join(" ", mesh.uv.Select(uv => $"({uv.x:0.###}, {uv.y:0.###})")));

	static void Main()
	{
		new GameObject("Camera").AddComponent<Camera>();

		GameObject quad = new GameObject("Quad");
		quad.transform.position = new Vector3(0, 0, 5);
		Mesh mesh = new Mesh();
		mesh.vertices = new[] { new Vector3(-1, -1, 0), new Vector3(1, -1, 0), new Vector3(1, 1, 0), new Vector3(-1, 1, 0) };
		mesh.uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };
		mesh.normals = Enumerable.Repeat(new Vector3(0, 0, -1), 4).ToArray();
		// Two triangles, 0-2-1 and 0-3-2, over a 2x2 square five units ahead of the camera at the
		// origin, with normals pointing back toward it.
		mesh.triangles = new[] { 0, 2, 1, 0, 3, 2 };
		quad.AddComponent<MeshFilter>().sharedMesh = mesh;
		quad.AddComponent<MeshRenderer>().sharedMaterial = new Material { mainTexture = new Texture2D(1024, 512) };

		ProjectUV projectUV = quad.AddComponent<ProjectUV>();
		// The first frame runs ProjectUV's Start. The tests show this is when it backs up these
		// UVs and takes the material's 1024x512 texture.
		Engine.Frame();
		Print("original", mesh);

		projectUV.mapping = ProjectUV.mapping_list.PLANAR;
		projectUV.Project();
		Print("planar", mesh);

		projectUV.mapping = ProjectUV.mapping_list.SPHERICAL;
		projectUV.Project();
		Print("spherical", mesh);

		// Restore puts back the UVs backed up on the first frame, the same ones printed as
		// original.
		projectUV.RestoreUVs();
		Print("restored", mesh);

		Application.isPlaying = true;
		projectUV.mapping = ProjectUV.mapping_list.PLANAR;
		projectUV.realtime = true;
		// In play mode with realtime on, moving the quad one unit along +x is enough for the next
		// frame to project again.
		quad.transform.position = new Vector3(1, 0, 5);
		Engine.Frame();
		Print("play mode, moved", mesh);

		projectUV.watermark = true;
		Engine.Frame();
		// GUI.drawn holds each DrawTextureWithTexCoords call the watermark made, since nothing is
		// rendered.
		foreach (var draw in GUI.drawn)
			Debug.Log($"watermark: {draw.screen} texture {draw.texture.width}x{draw.texture.height} texCoords {draw.texCoords} {draw.color}");
	}
}
