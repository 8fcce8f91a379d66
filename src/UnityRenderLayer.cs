/*
 * Owns one dynamic quad mesh that the game refills each frame. The vertex, UV and colour buffers
 * are allocated once at the largest size, while the triangle index list is sized in steps.
 * EndDrawing picks the smallest step covering the quads drawn, zeroes the unused quads and
 * rebuilds the indices when the step changes. DrawFinal then copies the buffers into the mesh,
 * clearing it first when the indices changed. InitRenderLayer must run before any drawing.
 */
using UnityEngine;


public class UnityRenderLayer : MonoBehaviour
{
	public Material material;
	
	protected MeshFilter meshFilter;
    protected MeshRenderer meshRenderer;
	
	public Mesh  mesh;
	public Vector3[] b_vertices;
	public Vector2[] b_UVs;
	public Color[] b_colors;
	public int[] b_triIndices;

	public int numTotalQuads;
	public int quadIndex;
		
	public int X_QUADS_MIN = 256;
	public int X_QUADS_STEP = 128;
	public int X_STEPS = 10;
		
	public int prevXSteps;

	public bool meshReset;

	int[] XnumQuads;
	Vector3[][] Xvertices;
	Vector2[][] XUVs;
	Color[][] Xcolors;
	int[][] XtriIndices;
	
	public int MXnumQuads;
	public Vector3[] MXvertices;
	public Vector2[] MXUVs;
	public Color[] MXcolors;
		
	int AXnumQuads;
	Vector3[] AXvertices;
	Vector2[] AXUVs;
	Color[] AXcolors;
	int[] AXtriIndices;

	public void InitRenderLayer(int queue)
	{
		gameObject.AddComponent("MeshFilter");
		gameObject.AddComponent("MeshRenderer");

		meshFilter = (MeshFilter) GetComponent(typeof(MeshFilter));
        meshRenderer = (MeshRenderer) GetComponent(typeof(MeshRenderer));
		
		// The layer index passed in becomes the material's render queue, which sets draw order
		// between layers.
		meshRenderer.renderer.material = material;
		meshRenderer.renderer.material.renderQueue = queue;
		
		mesh = meshFilter.mesh;
		
		InitXArrays();
		InitializeMeshArrays();
	}

	public void InitializeMeshArrays()
	{
		mesh.vertices = b_vertices;
        mesh.uv = b_UVs;
        mesh.colors = b_colors;
        mesh.triangles = b_triIndices;
	}

    public void SetTexture(Texture new_texture)
    {
        meshRenderer.renderer.material.mainTexture = new_texture;
    }

	public void InitXArrays()
	{
		// With the defaults this is 256 + 9×128 = 1408 quads, or 5632 vertices.
		MXnumQuads = X_QUADS_MIN + ((X_STEPS - 1) * X_QUADS_STEP);
		MXvertices = new Vector3[MXnumQuads * 4];
		MXUVs = new Vector2[MXnumQuads * 4];
		MXcolors = new Color[MXnumQuads * 4];
		
		AXvertices = MXvertices;
		AXUVs = MXUVs;
		AXcolors = MXcolors;
		
		ResetAXArrays(0);
		prevXSteps = 0;

		meshReset = true;
		b_vertices = AXvertices;
		b_UVs = AXUVs;
        b_colors = AXcolors;
		b_triIndices = AXtriIndices;
	}

	public void EndDrawing(int qI)
	{
		quadIndex = qI;
		int steps = 0;

		if (quadIndex > X_QUADS_MIN)
		{
			// Ceiling division: 300 quads gives (44+127)/128 = 1 step, or 384 quads. Counts above
			// the largest size are clamped to 9 steps.
			steps = (quadIndex - X_QUADS_MIN + (X_QUADS_STEP - 1)) / X_QUADS_STEP;
			
			if (steps >= X_STEPS)
			{
				steps = X_STEPS - 1;
			}
		}

		numTotalQuads = X_QUADS_MIN + (steps * X_QUADS_STEP);
		ZeroOutQuads();

		if (prevXSteps != steps)
		{
			meshReset = true;
			ResetAXArrays(steps);
		}
		else
		{
			meshReset = false;
		} 

		prevXSteps = steps;

		b_vertices = AXvertices;
		b_UVs = AXUVs;
		b_colors = AXcolors;
		b_triIndices = AXtriIndices;
	}

	public void ResetAXArrays(int quad_steps)
	{
		// Clamped so the index list never outgrows the vertex buffers.
		quad_steps = Mathf.Min(quad_steps, X_STEPS - 1);
		
		AXnumQuads = X_QUADS_MIN + (quad_steps * X_QUADS_STEP);
		AXtriIndices = new int[AXnumQuads * 6];
		
		for (int t = 0; t < AXnumQuads; t++)
		{
			// Two triangles per quad share vertices 1 and 3: (0,1,3) and (3,1,2).
			AXtriIndices[t * 6 + 0] = t * 4;
			AXtriIndices[t * 6 + 1] = t * 4 + 1;
			AXtriIndices[t * 6 + 2] = t * 4 + 3;
			AXtriIndices[t * 6 + 3] = t * 4 + 3;
			AXtriIndices[t * 6 + 4] = t * 4 + 1;
			AXtriIndices[t * 6 + 5] = t * 4 + 2;
		}
	}
	
	public void ZeroOutQuads()
	{
		// Sets x and y to 0 on quads between the drawn count and the current step size; z, UVs and
		// colours are left unchanged.
		for (int q = quadIndex; q < numTotalQuads; q++)
		{
			int t = q * 4;
			MXvertices[t].x = 0;
			MXvertices[t + 1].x = 0;
			MXvertices[t + 2].x = 0;
			MXvertices[t + 3].x = 0;
			MXvertices[t].y = 0;
			MXvertices[t + 1].y = 0;
			MXvertices[t + 2].y = 0;
			MXvertices[t + 3].y = 0;
		}
	}
	
	public void DrawFinal()
	{
		// Clears only when the index list changed; on other frames the new vertex data simply
		// overwrites the old, and the indices are reassigned after the vertices.
		if (meshReset)
		{
			mesh.Clear();
		}
			
		mesh.vertices = b_vertices;
        mesh.uv = b_UVs;
		mesh.colors = b_colors;
		
		if (meshReset)
		{
			mesh.triangles = b_triIndices;
		}
	}
}
