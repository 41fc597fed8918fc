/*
 * Draws a mesh's UV layout through a hidden orthographic camera that it adds to its own game
 * object. FillMeshes turns the UVs into a flat filled hull mesh and a line mesh of every triangle
 * edge, and frames the camera on them. Render sizes the target texture and queues hull, wire and
 * unit-square frame draws in a command buffer run after everything, but does not call Cam.Render
 * itself. SaveToFile renders once at a given size framed exactly on the 0–1 square, reads the
 * pixels back and writes a PNG. Cameras, materials and meshes are created lazily by their getters
 * and reused.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Rendering;

[ExecuteInEditMode]
public class ExtendedPrimitivesUVRender : MonoBehaviour {
	public RenderTexture RT;

	Camera cachedCam;
	CommandBuffer cachedCB;
	Material cachedHullMat;
	Material cachedWireMat;
	Material cachedGizmoMat;
	Mesh cachedGizmoFrame;
	Mesh cachedUVhull;
	Mesh cachedUVWire;

	Vector3[] mVertices;
	int[] triangles;
	Bounds _bounds;

	/// <summary>
	/// cullingMask 0 means no scene objects are drawn, so only the command buffer's meshes appear,
	/// on a transparent background.
	/// </summary>
	public Camera Cam {
		get {
			if ( cachedCam == null ) {
				cachedCam = gameObject.AddComponent<Camera>();
				cachedCam.orthographic = true;
				cachedCam.cullingMask = 0;
				cachedCam.clearFlags = CameraClearFlags.SolidColor;
				cachedCam.backgroundColor = Color.clear;
			}
			return cachedCam;
		}
	}

	CommandBuffer CB {
		get {
			if ( cachedCB == null )
				cachedCB = new CommandBuffer();
			return cachedCB;
		}
	}

	public Material HullMat {
		get {
			if ( cachedHullMat == null ) {
				cachedHullMat = new Material( Shader.Find( "Unlit/Color" ) );
				Color hullColor = new Color32( 170, 217, 102, 255 );
				cachedHullMat.SetColor( "_Color", hullColor );
			}
			return cachedHullMat;
		}
	}

	public Material WireMat {
		get {
			if ( cachedWireMat == null ) {
				cachedWireMat = new Material( Shader.Find( "Custom/FilletPrimitivesUVWireframe" ) );
				cachedWireMat.SetColor( "_Color", new Color( 0f, 0f, 0f, 0.4f ) );
			}
			return cachedWireMat;
		}
	}

	public Material GizmoMat {
		get {
			if ( cachedGizmoMat == null ) {
				cachedGizmoMat = new Material( Shader.Find( "Custom/FilletPrimitivesUVWireframe" ) );
				cachedGizmoMat.SetColor( "_Color", new Color( 1f, 0f, 0f, 1f ) );
			}
			return cachedGizmoMat;
		}
	}

	Mesh GizmoFrame {
		get {
			if ( cachedGizmoFrame == null ) {
				cachedGizmoFrame = new Mesh();
				// A unit square from (0,0) to (1,1), drawn as four line segments given as index
				// pairs.
				cachedGizmoFrame.vertices = new Vector3[] { Vector2.zero, Vector2.up, Vector2.one, Vector2.right };
				cachedGizmoFrame.SetIndices( new int[] { 0, 1, 1, 2, 2, 3, 3, 0 }, MeshTopology.Lines, 0 );
			}
			return cachedGizmoFrame;
		}
	}

	Mesh UVhull {
		get {
			if ( cachedUVhull == null ) {
				cachedUVhull = new Mesh();
				cachedUVhull.MarkDynamic();
			}
			return cachedUVhull;
		}
	}

	Mesh UVWire {
		get {
			if ( cachedUVWire == null ) {
				cachedUVWire = new Mesh();
				cachedUVWire.MarkDynamic();
			}
			return cachedUVWire;
		}
	}

	/// <summary>
	/// A mesh with no UVs clears both meshes and returns, leaving the camera framing as it was.
	/// Each UV becomes a vertex with z 0, which assumes uv.Length equals vertexCount. The arrays
	/// are reused when their sizes match.
	/// </summary>
	void FillMeshes( Mesh m ) {
		if ( m.uv == null || m.uv.Length == 0 ) {
			UVWire.Clear();
			UVhull.Clear();
			return;
		}

		Vector2[] uvs = m.uv;
		if ( mVertices == null || mVertices.Length != m.vertexCount )
			mVertices = new Vector3[m.vertexCount];
		if ( triangles == null || triangles.Length != m.triangles.Length )
			triangles = new int[m.triangles.Length];
		m.triangles.CopyTo( triangles, 0 );

		for ( int i = 0; i < mVertices.Length; i++ )
			mVertices[i] = uvs[i];

		UVhull.Clear();
		UVhull.vertices = mVertices;
		UVhull.triangles = triangles;
		UVhull.RecalculateBounds();

		// The bounds always include the 0–1 square. The orthographic size is half the view height,
		// so it takes the larger extent plus a 0.05 margin. Example: UVs inside 0–1 give extents
		// 0.5 and a size of 0.55, centred on (0.5, 0.5).
		_bounds = UVhull.bounds;
		_bounds.Encapsulate( Vector3.zero );
		_bounds.Encapsulate( (Vector3)Vector2.one );
		Cam.orthographicSize = Mathf.Max( _bounds.extents.x, _bounds.extents.y ) + 0.05f;
		Cam.transform.position = new Vector3( _bounds.center.x, _bounds.center.y, -1f );

		UVWire.Clear();
		UVWire.vertices = mVertices;
		List<int> lines = new List<int>();
		// Each triangle adds its three edges as line pairs, so an edge shared by two triangles is
		// drawn twice.
		for ( int i = 0; i < triangles.Length / 3; i++ ) {
			lines.Add( triangles[i * 3] );
			lines.Add( triangles[i * 3 + 1] );
			lines.Add( triangles[i * 3 + 1] );
			lines.Add( triangles[i * 3 + 2] );
			lines.Add( triangles[i * 3 + 2] );
			lines.Add( triangles[i * 3] );
		}
		UVWire.SetIndices( lines.ToArray(), MeshTopology.Lines, 0 );
	}

	public void Render( Mesh m, float inspectorWidth ) {
		// Integer division rounds the width down to a multiple of 10, then 8 is subtracted.
		// Example: 347.6 gives 347, then 340, then 332. Above shader level 30 it is replaced by
		// 1024. The texture is recreated only when its width differs.
		int size = (int)inspectorWidth / 10 * 10 - 8;
		size = SystemInfo.graphicsShaderLevel > 30 ? 1024 : size;
		if ( Cam.targetTexture == null || Cam.targetTexture.width != size ) {
			if ( RT != null )
				RT.Release();
			RT = new RenderTexture( size, size, 32 );
			RT.Create();
			Cam.targetTexture = RT;
		}

		// Clearing and re-adding the buffer leaves only this call's draws on the camera.
		CB.Clear();
		Cam.RemoveAllCommandBuffers();
		Cam.AddCommandBuffer( CameraEvent.AfterEverything, CB );

		WireMat.SetFloat( "_Size", 1.5f / inspectorWidth );
		GizmoMat.SetFloat( "_Size", 1.5f / inspectorWidth );

		FillMeshes( m );

		CB.DrawMesh( UVhull, Matrix4x4.identity, HullMat );
		CB.DrawMesh( UVWire, Matrix4x4.identity, WireMat );
		CB.DrawMesh( GizmoFrame, Matrix4x4.identity, GizmoMat );
	}

	public void OnDestroy() {
		if ( RT != null )
			RT.Release();
		if ( cachedCB != null )
			cachedCB.Release();
	}

	/// <summary>
	/// Reuses any existing instance. Otherwise it creates one on a hidden, unsaved game object.
	/// </summary>
	public static ExtendedPrimitivesUVRender SpawnNew() {
		ExtendedPrimitivesUVRender existing = FindObjectOfType( typeof( ExtendedPrimitivesUVRender ) ) as ExtendedPrimitivesUVRender;
		if ( existing == null ) {
			GameObject go = new GameObject( "ExtendedPrimitivesUVRender" );
			go.hideFlags = HideFlags.HideAndDontSave;
			return go.AddComponent<ExtendedPrimitivesUVRender>();
		}
		return existing;
	}

	/// <summary>
	/// Always makes a new texture of the given size. After FillMeshes it overrides the framing to
	/// exactly the 0–1 square, so UVs outside it are cut off, and the red frame is not drawn. The
	/// active render texture is restored after ReadPixels. name is used as the file path.
	/// </summary>
	public void SaveToFile( int size, string name, Mesh m ) {
		if ( RT != null )
			RT.Release();
		RT = new RenderTexture( size, size, 32 );
		RT.Create();
		Cam.targetTexture = RT;

		CB.Clear();
		Cam.RemoveAllCommandBuffers();
		Cam.AddCommandBuffer( CameraEvent.AfterEverything, CB );

		WireMat.SetFloat( "_Size", 1.5f / size );
		GizmoMat.SetFloat( "_Size", 1.5f / size );

		FillMeshes( m );

		Cam.transform.position = new Vector3( 0.5f, 0.5f, -1f );
		Cam.orthographicSize = 0.5f;

		CB.DrawMesh( UVhull, Matrix4x4.identity, HullMat );
		CB.DrawMesh( UVWire, Matrix4x4.identity, WireMat );
		Cam.Render();

		RenderTexture prevActive = RenderTexture.active;
		RenderTexture.active = RT;
		Texture2D tex = new Texture2D( RT.width, RT.height );
		tex.ReadPixels( new Rect( 0f, 0f, tex.width, tex.height ), 0, 0 );
		byte[] png = tex.EncodeToPNG();
		File.WriteAllBytes( name, png );
		DestroyImmediate( tex );
		RenderTexture.active = prevActive;
	}
}
