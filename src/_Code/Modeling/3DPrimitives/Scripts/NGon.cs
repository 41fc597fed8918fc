/*
 * Builds an n-sided frustum mesh whose vertical edges and top and bottom rims are rounded with
 * fillets. Apply compares each public parameter with a private shadow copy, clamps it, and picks
 * the smallest rebuild that covers the change: topology, then size, then UV. Topology creates a
 * top and a bottom corner per side, a vertical edge between each pair, side quads between
 * neighbouring edges, and two caps, then allocates the mesh arrays. Size computes the arcs for
 * corner 0 only and copies them rotated to the other corners; UV then measures the resulting
 * positions to lay out cap islands and an unrolled side strip. Size and UV index arrays and parts
 * that topology creates, so topology has to run at least once first.
 */
using UnityEngine;

namespace ExtendedPrimitives {
	[AddComponentMenu("ExtendedPrimitives/NGon")]
	public class NGon : ConePrimitive {

		#region Paramters 
		/// <summary>
		/// Shadow of TopFilletRadius, used only to detect changes; the clamped field below holds
		/// the radius after it is limited by the current geometry in OnChangeSize.
		/// </summary>
		private float _topFilletRadius = 0;
		private float clampedTopFilletRadius;

		private float _bottomFilletRadius = 0;
		private float clampedBottomFilletRadius;

		/// <summary>
		/// Starts at -1 so the first Apply always sees a side-count change and builds the topology.
		/// </summary>
		private int _sides = -1;
		private int _topFilletSegments = 0;
		private int _bottomFilletSegments = 0;

		public float TopFilletRadius = 0.1f;
		public float BottomFilletRadius = 0.1f;

		public int Sides = 5;
		public int TopFilletSegments = 4;
		public int BottomFilletSegments = 4;

		/// <summary>
		/// Top corners. The underscore array holds the bottom corners; both are indexed by side,
		/// and index 0 is the one whose geometry is computed directly.
		/// </summary>
		public NGoinCorner[] corners;
		public NGoinCorner[] _corners;
		/// <summary>
		/// VerticalEdges[i] joins the bottom arc of corners[i] to the top arc of _corners[i].
		/// </summary>
		public StrightEdge[] VerticalEdges;

		/// <summary>
		/// Extra seam vertices for the closing side quad. They share their Parent with the first
		/// edge, so the geometry meets, but they take their own UVs at the far end of the side
		/// strip.
		/// </summary>
		public MapVertex lastMapVertexTop;
		public MapVertex lastMapVertexBottom;

		#endregion

		private NGonCap cap;
		private NGonCap _cap;

		/// <summary>
		/// Corners of the closing side quad, kept so OnChangeUV can measure one side face.
		/// </summary>
		MapVertex sideQuad_p0;
		MapVertex sideQuad_p1;
		MapVertex sideQuad_p2;
		MapVertex sideQuad_p3;

		/// <summary>
		/// Profiles for corner 0: the XY arc rounds the rim vertically and the XZ arc rounds the
		/// vertical edge horizontally.
		/// </summary>
		FArcXY topVerticalArc = new FArcXY();
		FArcXZ topHorizontalArc = new FArcXZ();

		FArcXY bottomVerticalArc = new FArcXY();
		FArcXZ bottomHorizontalArc = new FArcXZ();

		private float edgeUVwidth;
		private float sideUVWidth;
		private float sideUVHeight;

		/// <summary>
		/// Resetting the shadow forces the next Apply to rebuild the full topology.
		/// </summary>
		private void OnEnable() {
			_sides = -1;
		}


		/// <summary>
		/// Returns true when the mesh was changed.
		/// </summary>
		public override bool Apply() {
			bool changeSize = false;
			bool changeTopology = false;
			bool changeUV = false;

			UpdateBaseParams(ref changeSize, ref changeTopology, ref changeUV);
			UpdateConeParams(ref changeSize);

			if (TopFilletRadius != _topFilletRadius) {
				// Clamping before storing the shadow keeps the two equal. For example, 10 becomes
				// 8, so the next Apply sees no change.
				TopFilletRadius = Mathf.Clamp(TopFilletRadius, 0, 8);
				_topFilletRadius = TopFilletRadius;
				changeSize = true;
			}

			if (BottomFilletRadius != _bottomFilletRadius) {
				BottomFilletRadius = Mathf.Clamp(BottomFilletRadius, 0, 8);
				_bottomFilletRadius = BottomFilletRadius;
				changeSize = true;
			}

			if (BottomFilletSegments != _bottomFilletSegments) {
				// The shadow starts at 0 and the public value at 4, so the first Apply always
				// flags a topology change.
				BottomFilletSegments = Mathf.Clamp(BottomFilletSegments, 1, 32);
				_bottomFilletSegments = BottomFilletSegments;
				changeTopology = true;
			}

			if (TopFilletSegments != _topFilletSegments) {
				TopFilletSegments = Mathf.Clamp(TopFilletSegments, 1, 32);
				_topFilletSegments = TopFilletSegments;
				
				changeTopology = true;
			}

			if (_sides != Sides) {
				Sides = Mathf.Clamp(Sides, 3, 12);
				_sides = Sides;
				changeTopology = true;
			}

			// A new topology leaves the arrays empty, so size and UV must follow. A size change
			// also moves the vertices that the side UVs are measured from.
			if (changeTopology) {
				OnChangeTopology();
				OnChangeSize();
				OnChangeUV();
				return true;
			}

			if (changeSize) {
				OnChangeSize();
				OnChangeUV();
				return true;
			}

			if (changeUV) {
				OnChangeUV();
				return true;
			}

			return false;
		}

		private void OnChangeTopology() {

			CheckTopologyRequared();

			corners = new NGoinCorner[Sides];
			_corners = new NGoinCorner[Sides];
			VerticalEdges = new StrightEdge[Sides];

			for(int i = 0; i < Sides; i++) {
				// Both rings use the shared FilletSegments for the rounded vertical edge, plus
				// their own rim segment count.
				corners[i] = new NGoinCorner(this, FilletSegments, TopFilletSegments, false);
				_corners[i] = new NGoinCorner(this, FilletSegments, BottomFilletSegments, false);

				VerticalEdges[i] = new StrightEdge(this, corners[i].BottomArc, _corners[i].TopArc, false);
			}

			// Adds Sides-1 side quads between consecutive edges. The quad that closes the ring is
			// built separately below with the seam vertices.
			for(int i = 0; i < VerticalEdges.Length - 1; i++) {
				StrightEdge v1 = VerticalEdges[i];
				StrightEdge v2 = VerticalEdges[i+1];
				AddPQuad(v1.LastTop, v1.FirstTop, v2.FirstBottom, v2.LastBottom, false);
			}

			StrightEdge firstEdge = VerticalEdges[0];
			StrightEdge lastEdge = VerticalEdges[VerticalEdges.Length-1];

			// The new map vertices are numbered from the current count.
			int p = mapVertices.Count;
			lastMapVertexTop = new MapVertex(ref p);
			lastMapVertexTop.Parent = firstEdge.FirstBottom.Parent;
			mapVertices.Add(lastMapVertexTop);

			lastMapVertexBottom = new MapVertex(ref p);
			lastMapVertexBottom.Parent = firstEdge.LastBottom.Parent;
			mapVertices.Add(lastMapVertexBottom);

			AddPQuad(lastEdge.LastTop, lastEdge.FirstTop, lastMapVertexTop, lastMapVertexBottom, false);

			sideQuad_p0 = lastEdge.LastTop;
			sideQuad_p1 = lastEdge.FirstTop;
			sideQuad_p2 = lastMapVertexTop;
			sideQuad_p3 = lastMapVertexBottom;


			// Joins each corner's right arc to the next corner's left arc, wrapping with the
			// modulo. With Sides=5, i=4 joins to corner 0.
			for(int i = 0; i < Sides; i++) {
				int i2 = (i+1) % Sides;
				Connect(corners[i2].LeftArc, corners[i].RightArc);
				Connect(_corners[i2].LeftArc, _corners[i].RightArc);
			}

			cap = new NGonCap(this, corners, TopFilletSegments, false);
			_cap = new NGonCap(this, _corners, 0, true);

			// Arrays are sized once every part has registered its map vertices; positions are
			// filled later by OnChangeSize. Clearing first drops the old triangles, so a vertex
			// array of a different length is accepted.
			mVertices = new Vector3[mapVertices.Count];
			mNormals = new Vector3[mapVertices.Count];
			mUVs = new Vector2[mapVertices.Count];

			m.Clear();
			m.vertices = mVertices;
            m.triangles = triangles.ToArray();
		}

		/// <summary>
		/// Draws the sharp-cornered outline (top ring, bottom ring and vertical edges) in cyan with
		/// Debug.DrawLine. Vertices step by r360/Sides.
		/// </summary>
		private void DrawTempBounds() {

			float topY = Height;
			float bottomY = 0;

			float stepAngle =  1f / Sides;
			for(int i = 0; i < Sides; i++) {

				float angle1 = i * stepAngle * r360;
				float angle2 = (i+1) * stepAngle * r360;

				Vector3 tu1 = new Vector3(
					Mathf.Cos(angle1) * TopRadius,
					topY,
					Mathf.Sin(angle1) * TopRadius);

				Vector3 tu2 = new Vector3(
					Mathf.Cos(angle2) * TopRadius,
					topY,
					Mathf.Sin(angle2) * TopRadius);

				Vector3 bu1 = new Vector3(
					Mathf.Cos(angle1) * BottomRadius,
					bottomY,
					Mathf.Sin(angle1) * BottomRadius);

				Vector3 bu2 = new Vector3(
					Mathf.Cos(angle2) * BottomRadius,
					bottomY,
					Mathf.Sin(angle2) * BottomRadius);

				Debug.DrawLine(tu1, tu2, Color.cyan);
				Debug.DrawLine(bu1, bu2, Color.cyan);
				Debug.DrawLine(bu1, tu1, Color.cyan);
			}
		}


		private void OnChangeSize() {
		
			int flip = FlipNormals ? -1 : 1;

			float topY = Height;
			float bottomY = 0;

			// Slope of the side line in the XY profile. Equal radii give Atan2(Height, 0), a
			// vertical wall.
			float angleSlopeAngle = Mathf.Atan2(Height, (TopRadius - BottomRadius));
			float angleZero = r180 + angleSlopeAngle;
			float angleE1 = r180 - angleZero;
			float angleS1 = r180 - angleSlopeAngle;

			// The edge fillet is limited to half the height, half of each radius and half of each
			// cap side, so two fillets on one polygon side cannot overlap. Sides=4, radii 1: the
			// side is about 1.414, so the limit from the radii is 0.5.
			clampedFilletRadius = Mathf.Clamp(FilletRadius, 0, Height / 2f);
			clampedFilletRadius = Mathf.Clamp(clampedFilletRadius, 0, TopRadius / 2f);
			clampedFilletRadius = Mathf.Clamp(clampedFilletRadius, 0, BottomRadius / 2f);
			clampedFilletRadius = Mathf.Clamp(clampedFilletRadius, 0, TopCapEdgeLength / 2f);
			clampedFilletRadius = Mathf.Clamp(clampedFilletRadius, 0, BottomCapEdgeLength / 2f);

			float angleCorner = r180 + angleE1 / 2f;
			Vector3 cornerLocalDirection = new Vector3(Mathf.Cos(angleCorner), Mathf.Sin(angleCorner), 0);

			float angleB = angleSlopeAngle + angleS1 / 2f;
			Vector3 localDirection = new Vector3(Mathf.Cos(angleB), Mathf.Sin(angleB), 0);

			// Converts BottomRadius along the bisector direction into a vertical extent, caps it
			// at the edge fillet, and uses it as the ceiling for the bottom rim fillet.
			float dY = Mathf.Abs(BottomRadius * localDirection.y / localDirection.x);		
			dY = Mathf.Clamp(dY, 0, clampedFilletRadius);

			clampedBottomFilletRadius = Mathf.Clamp(BottomFilletRadius, 0, Height / 2f);  
			clampedBottomFilletRadius = Mathf.Clamp(clampedBottomFilletRadius, 0, dY);

			float dY2 = Mathf.Abs(TopRadius * cornerLocalDirection.y / cornerLocalDirection.x);	
			dY2 = Mathf.Clamp(dY2, 0, clampedFilletRadius);

			clampedTopFilletRadius = Mathf.Clamp(TopFilletRadius, 0, Height / 2f);  
			clampedTopFilletRadius = Mathf.Clamp(clampedTopFilletRadius, 0, dY2);	

			// Interior angle of the regular polygon. With Sides=5 it is 108°, so the horizontal
			// arc spans 126° to 234° around the corner.
			float cornerAngle = r180 - r360 / Sides;
			float horizontal_Zero1 = r180 - cornerAngle / 2f;
			float horizontal_Zero2 = horizontal_Zero1 + cornerAngle;

			Vector3 topCenter = new Vector3(TopRadius, topY, 0);
			topHorizontalArc.Set(topCenter, horizontal_Zero1, horizontal_Zero2, clampedFilletRadius);

			// Midpoint of the horizontal arc; offsetX is how far it sits inside the sharp corner,
			// and the vertical arc is moved inward by the same amount.
			float topFilletLength = topHorizontalArc.GetPoint(0.5f).x;
			float offsetX = TopRadius - topFilletLength;

			topVerticalArc.Set(new Vector3(TopRadius - offsetX, topY, 0), r180, angleZero, clampedTopFilletRadius);

			// Arc length of the edge fillet, used as the UV width of each vertical edge strip.
			edgeUVwidth = 	topHorizontalArc.FilletAngularLength * clampedFilletRadius;

			Vector3 bottomCenter = new Vector3(BottomRadius, bottomY, 0);
			bottomHorizontalArc.Set(bottomCenter, horizontal_Zero1, horizontal_Zero2, clampedFilletRadius);

			topFilletLength = bottomHorizontalArc.GetPoint(0.5f).x;
			offsetX =  BottomRadius - topFilletLength;

			bottomVerticalArc.Set(new Vector3(BottomRadius - offsetX, bottomY, 0), angleSlopeAngle, r180, clampedBottomFilletRadius);


			// corner top
			Vector3 center0 = Vector3.LerpUnclamped(topHorizontalArc.center, bottomHorizontalArc.center, (topY - topVerticalArc.GetPoint(0).y) / Height);
            // Interpolates between the top and bottom corner centres, without clamping, at the
            // height where the vertical arc starts, so the centre stays on the slanted edge line.
            corners[0].SetSizeParams(topVerticalArc, topHorizontalArc, center0, flip);

			Vector3 center1 = Vector3.LerpUnclamped(bottomHorizontalArc.center, topHorizontalArc.center, bottomVerticalArc.GetPoint(1).y / Height);
            _corners[0].SetSizeParams(bottomVerticalArc, bottomHorizontalArc, center1, flip);

			// Corner 0 sits on +X; every other corner copies it rotated by i·r360/Sides.
			float rotationAngle = r360 / Sides;
			for (int i = 1; i < Sides; i++) {
				corners[i].SetSizeParamsRotate(corners[0], i * rotationAngle);
				_corners[i].SetSizeParamsRotate(_corners[0], i * rotationAngle);
			}

			cap.SetSizeParams(topY, flip);
			// The bottom cap gets the opposite flip so it faces away from the top cap.
			_cap.SetSizeParams(bottomY, -flip);

			// Several map vertices can share a Parent, so seam vertices get identical positions
			// and normals.
			for(int i = 0; i < mapVertices.Count; i++) {
				mVertices[i] = mapVertices[i].Parent.Position;
				mNormals[i]  = mapVertices[i].Parent.Normal;
			}

			// Bounds span y from 0 to Height and extend 10% past the larger radius in X and Z.
			ObjectBounds = new Bounds();
			ObjectBounds.Encapsulate(new Vector3(BottomRadius * 1.1f, bottomY, BottomRadius * 1.1f));
			ObjectBounds.Encapsulate(new Vector3(-BottomRadius * 1.1f, bottomY, -BottomRadius * 1.1f));
			ObjectBounds.Encapsulate(new Vector3(TopRadius * 1.1f, topY, TopRadius * 1.1f));
			ObjectBounds.Encapsulate(new Vector3(-TopRadius * 1.1f, topY, -TopRadius * 1.1f));

			m.vertices = mVertices;
			m.normals = mNormals;
			m.bounds = ObjectBounds;
		}

		private void OnChangeUV() {
			// side
			float dP1P2 = Vector3.Distance(sideQuad_p1.Parent.Position, sideQuad_p2.Parent.Position); 
			float dP0P3 = Vector3.Distance(sideQuad_p0.Parent.Position, sideQuad_p3.Parent.Position);

			sideUVWidth = (dP1P2 + dP0P3) / 2f;

			Vector3 v1 = Vector3.LerpUnclamped(sideQuad_p1.Parent.Position, sideQuad_p2.Parent.Position, 0.5f);
			Vector3 v2 = Vector3.LerpUnclamped(sideQuad_p0.Parent.Position, sideQuad_p3.Parent.Position, 0.5f);

			sideUVHeight = Vector3.Distance(v1, v2);

			// Cap islands are sized by the larger radius plus its rim fillet. Top 1+0.1 and bottom
			// 0.8+0.1 give maxRadius 1.1, a top centre of (1.1, 1.1) and a bottom centre of (3.3,
			// 1.1).
			float topRadiusEnhansed = TopRadius + clampedTopFilletRadius;
			float bottomRadiusEnhansed = BottomRadius + clampedBottomFilletRadius;

			float maxRadius = Mathf.Max(topRadiusEnhansed, bottomRadiusEnhansed);
			
			corners[0].SetMapParams(clampedTopFilletRadius);
			float rotationAngle = r360 / Sides;

			for(int i = 1; i  < Sides; i++) {
				corners[i].SetMapParamsByRotate(corners[0], i * rotationAngle);
			}
			
		
			_corners[0].SetMapParamsBottom(clampedBottomFilletRadius);
			for(int i = 1; i  < Sides; i++) {
				_corners[i].SetMapParamsByRotate(_corners[0], i * rotationAngle);
			}

			Vector2 UVOffsetTop = new Vector2(maxRadius, maxRadius);
			for(int i = 0; i < corners.Length; i++) {
                corners[i].SetUVOffset(UVOffsetTop);
			}
			cap.center.UV = UVOffsetTop;

			Vector2 UVOffsetBottom = new Vector2(maxRadius* 3, maxRadius);
			for(int i = 0; i < _corners.Length; i++) {
				// Bottom corner UVs are flipped before the offset is added.
				_corners[i].FlipUV();
                _corners[i].SetUVOffset(UVOffsetBottom);
			}
			_cap.center.UV = UVOffsetBottom;

			// The side strip starts above the cap islands, past 2.1·maxRadius. Each vertical edge
			// is then shifted right by one side width, unrolling the faces left to right.
			Matrix2d uvMatrix = new Matrix2d(-Vector2.up * edgeUVwidth, Vector2.right * sideUVHeight, new Vector2(0f, maxRadius * 2.1f + sideUVHeight));

			for(int i = 0; i < VerticalEdges.Length; i++) {
				VerticalEdges[i].SetUVSize(uvMatrix);
				uvMatrix.Position += new Vector2(sideUVWidth, 0);
			}

			// After the loop, Position sits at Sides·sideUVWidth, so the closing quad's seam
			// vertices get UVs at the strip's end instead of wrapping back to x=0.
			lastMapVertexBottom.UV = uvMatrix.Position + new Vector2(0, -sideUVHeight);
			lastMapVertexTop.UV = uvMatrix.Position + new Vector2(0, +0);


			for(int i = 0; i < mapVertices.Count; i++) {
				mUVs[i] = mapVertices[i].UV * UVTile + UVOffset;
			}
			m.uv = mUVs;
			// Tangents depend on UVs and normals, so they are rebuilt after both are assigned.
			m.RecalculateTangents();
		}


		#region Propeties

		/// <summary>
		/// Chord between adjacent polygon vertices, equal to 2·R·sin(half the step angle). With
		/// Sides=6 and R=1 it is 1.
		/// </summary>
		float TopCapEdgeLength {
			get {
				Vector2 v0 = new Vector2(TopRadius, 0);

				float angle = r360 / Sides;
				Vector2 v1 = new Vector2(Mathf.Cos(angle) * TopRadius, Mathf.Sin(angle) * TopRadius);

				return Vector2.Distance(v0, v1);
			}
		}


		float BottomCapEdgeLength {
			get {
				Vector2 v0 = new Vector2(BottomRadius, 0);

				float angle = r360 / Sides;
				Vector2 v1 = new Vector2(Mathf.Cos(angle) * BottomRadius, Mathf.Sin(angle) * BottomRadius);

				return Vector2.Distance(v0, v1);
			}
		}
		#endregion

		/// <summary>
		/// Creates a GameObject with this component, optionally randomizes it, assigns a default
		/// material and runs Apply. The integer Random.Range excludes its maximum, so the sides
		/// range from 3 to 11.
		/// </summary>
		public static NGon Create(bool radomize) {
			GameObject prim = new GameObject("New Fillet NGon");
			NGon ngonPrimitive = prim.AddComponent<NGon>();

			if (radomize) {
				ngonPrimitive.Sides = Random.Range(3, 12);
				ngonPrimitive.TopRadius = Random.Range(0.3f, 2);
				ngonPrimitive.BottomRadius = Random.Range(0.3f, 2);
				ngonPrimitive.Height = Random.Range(0.3f, 2);

				ngonPrimitive.FilletRadius = Random.Range(0.05f, 1);
				ngonPrimitive.TopFilletRadius = Random.Range(0.05f, 1);
				ngonPrimitive.BottomFilletRadius = Random.Range(0.05f, 1);
			}

            prim.GetComponent<MeshRenderer>().material = ngonPrimitive.GetRandomDefaultMaterial();
            ngonPrimitive.Apply();

			return ngonPrimitive;
		}
	}
}
