/*
 * PositionVertex holds a shared position and normal. MapVertex adds a UV and an index for one mesh
 * vertex that points at a PositionVertex. ExtendedPrimitive is the editor-updated base component.
 * It spots inspector edits by comparing each public field with a cached copy and sorts them into
 * size, topology and UV changes. It then rebuilds shared lists of MapVertex entries and triangle
 * indices that subclasses fill through Apply. CheckTopologyRequared must run before triangles are
 * added, since it creates the lists and the mesh and empties them.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ExtendedPrimitives {

	public class PositionVertex {
		public Vector3 Position;
		public Vector3 Normal;

		public int rayId;
		public float DotToRay;

		public Vector2 LocalInRayTM;
		public bool InRayBounds;
		public bool IsBehindRay;

		public float LocalInRayTMZ;
	}

	public class MapVertex {
		public int Idx;
		public PositionVertex Parent;
		public Vector2 UV;

		/// <summary>
		/// Takes the counter's current value as Idx and advances it. Creating vertices with one
		/// shared counter numbers them in creation order, so the counter must start at the list's
		/// Count for each Idx to match its list slot.
		/// </summary>
		public MapVertex( ref int counter ) {
			Idx = counter;
			counter++;
		}
	}

	[RequireComponent( typeof( MeshFilter ), typeof( MeshRenderer ) )]
	[ExecuteInEditMode]
	public class ExtendedPrimitive : MonoBehaviour {
		public float FilletRadius = 0.1f;
		internal float _filletRadius;
		internal float clampedFilletRadius;

		public float Height = 1f;
		float _height;

		public int FilletSegments = 8;
		internal int _filletSegments;

		public float UVTile = 0.2f;
		float _uvTile;

		public Vector2 UVOffset = new Vector2( 0.01f, 0.01f );
		Vector2 _uvOffset;

		bool _flipNormals;
		public bool FlipNormals;

		UpdateModeEnum _updateMode;
		public UpdateModeEnum UpdateMode;

		public Vector3 SaveMeshPivotOffset;

		internal Bounds ObjectBounds;

		public Mesh VisualMesh {
			get { return m; }
		}

		internal Mesh m;

		internal List<MapVertex> mapVertices;
		internal List<int> triangles;

		internal Vector3[] mVertices;
		internal Vector3[] mNormals;
		internal Vector2[] mUVs;

		internal const float r90 = 1.5707963f;
		internal const float r180 = 3.1415925f;
		internal const float r270 = 4.712389f;
		internal const float r360 = 6.283185f;

		/// <summary>
		/// Flags are only ever set to true, so the caller starts them false. On the first call the
		/// cached copies are defaults, so any nonzero field reads as changed. Example: Height 600
		/// is clamped to 512 and sets sizeChanged.
		/// </summary>
		internal void UpdateBaseParams( ref bool sizeChanged, ref bool topoChanged, ref bool uvChanged ) {
			if ( UpdateMode != _updateMode ) {
				_updateMode = UpdateMode;
				topoChanged = true;
			}

			if ( FilletRadius != _filletRadius ) {
				FilletRadius = Mathf.Clamp( FilletRadius, 0f, 256f );
				_filletRadius = FilletRadius;
				sizeChanged = true;
			}

			if ( Height != _height ) {
				Height = Mathf.Clamp( Height, 0f, 512f );
				_height = Height;
				sizeChanged = true;
			}

			if ( FilletSegments != _filletSegments ) {
				FilletSegments = Mathf.Clamp( FilletSegments, 0, 32 );
				_filletSegments = FilletSegments;
				topoChanged = true;
			}

			if ( FlipNormals != _flipNormals ) {
				_flipNormals = FlipNormals;
				topoChanged = true;
			}

			if ( UVTile != _uvTile ) {
				_uvTile = UVTile;
				uvChanged = true;
			}

			if ( UVOffset != _uvOffset ) {
				_uvOffset = UVOffset;
				uvChanged = true;
			}
		}

		public virtual bool Apply() {
			return false;
		}

		/// <summary>
		/// Creates the lists, empty arrays and a dynamic mesh on first use. It reattaches the mesh
		/// if the MeshFilter holds another one, then clears triangles and vertices. The arrays keep
		/// their contents.
		/// </summary>
		public void CheckTopologyRequared() {
			if ( mapVertices == null ) {
				mapVertices = new List<MapVertex>();
				mVertices = new Vector3[0];
				mNormals = new Vector3[0];
				mUVs = new Vector2[0];
				triangles = new List<int>();
			}

			if ( m == null ) {
				m = new Mesh();
				m.MarkDynamic();
				m.name = GetType().Name + "Mesh";
			}

			// fix null reference when user make local instances
			Mesh sm = GetComponent<MeshFilter>().sharedMesh;
			if ( sm == null || sm != m )
				GetComponent<MeshFilter>().sharedMesh = m;

			triangles.Clear();
			mapVertices.Clear();
		}

		/// <summary>
		/// With ExecuteInEditMode this also runs in the editor, rebuilding each frame when the mode
		/// is LateUpdate.
		/// </summary>
		void LateUpdate() {
			if ( UpdateMode == UpdateModeEnum.LateUpdate )
				Apply();
		}

		internal void AddPQuad( MapVertex p0, MapVertex p1, MapVertex p2, MapVertex p3, bool flip ) {
			// The condition equals flip XOR FlipNormals. When true, the winding is reversed as
			// (p0, p2, p1) and (p0, p3, p2). Otherwise the quad is split along the p0–p2 diagonal
			// as (p0, p1, p2) and (p0, p2, p3).
			if ( flip ? !FlipNormals : FlipNormals ) {
				triangles.Add( p0.Idx );
				triangles.Add( p2.Idx );
				triangles.Add( p1.Idx );

				triangles.Add( p0.Idx );
				triangles.Add( p3.Idx );
				triangles.Add( p2.Idx );
			} else {
				triangles.Add( p0.Idx );
				triangles.Add( p1.Idx );
				triangles.Add( p2.Idx );

				triangles.Add( p0.Idx );
				triangles.Add( p2.Idx );
				triangles.Add( p3.Idx );
			}
		}

		internal void AddPTris( MapVertex p0, MapVertex p1, MapVertex p2, bool flip ) {
			if ( flip ? !FlipNormals : FlipNormals ) {
				triangles.Add( p0.Idx );
				triangles.Add( p2.Idx );
				triangles.Add( p1.Idx );
			} else {
				triangles.Add( p0.Idx );
				triangles.Add( p1.Idx );
				triangles.Add( p2.Idx );
			}
		}

		/// <summary>
		/// Stitches two strips into quads sv[i], ev[i], ev[i+1], sv[i+1]. ev needs at least
		/// sv.Length entries, and fewer than two entries in sv adds nothing.
		/// </summary>
		public void Connect( MapVertex[] sv, MapVertex[] ev ) {
			for ( int i = 0; i < sv.Length - 1; i++ ) {
				AddPQuad( sv[i], ev[i], ev[i + 1], sv[i + 1], false );
			}
		}
		public virtual float MaxFilletRadius { get { return FilletRadius; } }

		/// <summary>
		/// Random.Range with int bounds excludes the maximum, so the index is from 0 to Length-1.
		/// It returns null when no material is found.
		/// </summary>
		public Material GetRandomDefaultMaterial() {
			Material[] mats = Resources.LoadAll<Material>( "ExtendedPrimitives/DefaultMaterials" );
			if ( mats != null && mats.Length > 0 ) {
				return mats[Random.Range( 0, mats.Length )];
			}
			return null;
		}
	}
}
