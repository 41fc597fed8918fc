/*
 * Builds a pie-slice mesh (a cylinder sector) as a Unity component, with rounded rim edges and
 * rounded slice edges. Parts come in pairs: an unprefixed part and an underscore twin mirrored in
 * height, stitched with Connect and extra quads. The pairs are two end corners, a centre piece, an
 * outer radius fillet and two caps. Apply clamps parameters against shadow copies and runs
 * topology, size and UV rebuilds as needed, always in that order. OnChangeSize computes corner0,
 * center and radiusFillet directly and derives the rest by mirroring. OnChangeUV places caps,
 * corners, centre and fillet strips in separate UV regions.
 */
using UnityEngine;

namespace ExtendedPrimitives {
    [AddComponentMenu("ExtendedPrimitives/Pie")]
    public class Pie : RadialExtendedPrimitive {
        #region Paramters
        /// <summary>
        /// Shadows for change detection; the -1 segment values force a topology build on the first
        /// Apply.
        /// </summary>
        private float _radius;
        private float _sliceFilletRadius;
        private int _radiusSegments = -1;
        private int _sliceFilletSegments = -1;


        public float Radius = 1;
        public float SliceFilletRadius = 0.05f;
        public int RadiusSegments = 64;
        public int SliceFilletSegments = 8;

        #endregion

        /// <summary>
        /// Slice fillet radius after clamping in OnChangeSize.
        /// </summary>
        private float cSliceRadius;

        private PieCorner corner0;
        private PieCorner _corner0;

        private PieCorner corner1;
        private PieCorner _corner1;


        private PieCenter center;
        private PieCenter _center;


        private PieOuterFillet radiusFillet;
        private PieOuterFillet _radiusFillet;


        private PieCap cap;
        private PieCap _cap;


        /// <summary>
        /// Forces the next Apply to rebuild the topology.
        /// </summary>
        public void OnEnable() {
            _radiusSegments = -1;
        }


        public override bool Apply() {
            bool changeSize = false;
            bool changeTopology = false;
            bool changeUV = false;

            UpdateBaseParams(ref changeSize, ref changeTopology, ref changeUV);
            UpdateRadialParams(ref changeSize);

            if(_radius != Radius) {
                changeSize = true;
                _radius = Radius;
            }

            if (_sliceFilletRadius != SliceFilletRadius) {
                changeSize = true;
                _sliceFilletRadius = SliceFilletRadius;
            }

            if (_sliceFilletSegments != SliceFilletSegments) {
                changeTopology = true;
                // This clamps against the current RadiusSegments. The block below re-clamps it
                // once RadiusSegments is limited to 6..128: with RadiusSegments 200 and slice
                // segments 150, the result is 128 and 127.
                SliceFilletSegments = Mathf.Clamp(SliceFilletSegments, 1, RadiusSegments - 1);
                _sliceFilletSegments = SliceFilletSegments;
            }

            if (_radiusSegments != RadiusSegments) {
                changeTopology = true;
                RadiusSegments = Mathf.Clamp(RadiusSegments, 6, 128);
                SliceFilletSegments = Mathf.Clamp(SliceFilletSegments, 1, RadiusSegments - 1);
                _radiusSegments = RadiusSegments;
            }

            // New topology leaves empty arrays, so size and UV must follow it.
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

            corner0 = new PieCorner(this, SliceFilletSegments, FilletSegments, false);
            _corner0 = new PieCorner(this, SliceFilletSegments, FilletSegments, true);

            // The bottom arcs of each corner feed the outer fillets and the right arcs meet the
            // centre piece. The flags of corner1 and _corner1 are swapped relative to corner0,
            // matching corner1 being a Z-mirror of corner0.
            Connect(corner0.LeftArc, _corner0.LeftArc);

            corner1 = new PieCorner(this, SliceFilletSegments, FilletSegments, true);
            _corner1 = new PieCorner(this, SliceFilletSegments, FilletSegments, false);

            Connect(_corner1.LeftArc, corner1.LeftArc);


            center = new PieCenter(this, SliceFilletSegments, false);
            _center = new PieCenter(this, SliceFilletSegments, true);

            Connect(_center.BottomArc, center.BottomArc);


            radiusFillet = new PieOuterFillet(this, RadiusSegments, FilletSegments, corner0.BottomArc, corner1.BottomArc, false);
            _radiusFillet = new PieOuterFillet(this, RadiusSegments, FilletSegments, _corner0.BottomArc, _corner1.BottomArc, true);

            Connect(corner0.RightArcReverse, center.RightArc);
            Connect(_center.RightArc, _corner0.RightArcReverse);
            Connect(center.LeftArc, corner1.RightArcReverse);
            Connect(_corner1.RightArcReverse, _center.LeftArc);

            cap = new PieCap(this, center.TopArcReverse, radiusFillet.TopArc, false);
            _cap = new PieCap(this, _center.TopArcReverse, _radiusFillet.TopArc, true);

            Connect(_radiusFillet.BottomArc, radiusFillet.BottomArc);

            // Stitches column SliceFilletSegments of corner0 and its twin with FilletSegments
            // quads. Corners are indexed up to [FilletSegments, SliceFilletSegments].
            for(int i = 0; i < FilletSegments; i++) {
                AddPQuad(
                    _corner0[i, SliceFilletSegments], 
                    corner0[i, SliceFilletSegments],
                    corner0[i + 1, SliceFilletSegments],
                    _corner0[i + 1, SliceFilletSegments],
                    true
                    );
            }

            for (int i = 0; i < FilletSegments; i++) {
                AddPQuad(
                    _corner1[i, SliceFilletSegments],
                    corner1[i, SliceFilletSegments],
                    corner1[i + 1, SliceFilletSegments],
                    _corner1[i + 1, SliceFilletSegments],
                    false
                    );
            }

            // Closes the gaps between the centre piece and the outer rows of both corners.
            AddPQuad(
                _center[SliceFilletSegments, 0],
                center[SliceFilletSegments, 0],
                corner0[FilletSegments, SliceFilletSegments],
                _corner0[FilletSegments, SliceFilletSegments],
                false
                );

            AddPQuad(
                _corner1[FilletSegments, SliceFilletSegments],
                corner1[FilletSegments, SliceFilletSegments],
                center[0, 0],
                _center[0, 0],
                false
                );


            mVertices = new Vector3[mapVertices.Count];
            mNormals = new Vector3[mapVertices.Count];
            mUVs = new Vector2[mapVertices.Count];

            // Clearing first drops the old triangles, so the new vertex array is accepted.
            m.Clear();
            m.vertices = mVertices;
            m.triangles = triangles.ToArray();
        }



        private void OnChangeSize() {
            float angleRad = Angle * Mathf.Deg2Rad;

            // Height 1 and Radius 1.5 give MaxFilletRadius 0.5.
            clampedFilletRadius = Mathf.Clamp(FilletRadius, 0, MaxFilletRadius);
            cSliceRadius = Mathf.Clamp(SliceFilletRadius, 0, MaxSliceFilletRadius);

            float y = Height;

            // Bounds cover the full circle, whatever Angle is.
            ObjectBounds.center = new Vector3(0, Height / 2f, 0);
            ObjectBounds.size = new Vector3(Radius * 2f, Height, Radius * 2f);

            // corner1 mirrors corner0 in Z through angleRad; the twins mirror about Height.
            corner0.SetSizeParams(y, Radius, cSliceRadius, clampedFilletRadius, !FlipNormals);
            _corner0.SetParamsMirroredY(corner0, Height);

            corner1.SetSizeParamsMirroredZ(corner0, angleRad);
            _corner1.SetParamsMirroredY(corner1, Height);

            center.SetSizeParams(y, cSliceRadius, angleRad, FlipNormals);
            _center.SetParamsMirroredY(center, Height);

            radiusFillet.SetSizeParams(y, Radius, clampedFilletRadius, cSliceRadius, angleRad, FlipNormals);
            _radiusFillet.SetParamsMirroredY(radiusFillet, Height);

            for (int i = 0; i < mapVertices.Count; i++) {
                mVertices[i] = mapVertices[i].Parent.Position;
                mNormals[i] = mapVertices[i].Parent.Normal;
            }

            m.vertices = mVertices;
            m.normals = mNormals;
            m.bounds = ObjectBounds;


            // Reassigning sharedMesh makes an attached MeshCollider use the updated geometry.
            MeshCollider mc = gameObject.GetComponent<MeshCollider>();
            if(mc != null) {
                mc.sharedMesh = m;
            }
        }


        private void OnChangeUV() {
            float startAngle = Angle * Mathf.Deg2Rad;
            // UVs are divided by UVTile, so UVTile 2 halves them.
            float UVTexelToUnitRatio = 1f / UVTile;

            // Inner cap radius. Radius 1 with fillet 0.2 gives cR 0.8, a top cap at (0.8, 0.8) and
            // a bottom cap at x = 0.8 + 1.68 = 2.48.
            float cR = Radius - clampedFilletRadius;
            Vector2 UVOffsetCapTop = new Vector2(cR, cR);
            Vector2 UVOffsetConus = new Vector2(UVOffsetCapTop.x + cR * 2.1f, cR);

            cap.SetUVParams(new Matrix2d(Vector2.right, Vector3.up, UVOffsetCapTop));
            // The bottom cap uses a downward Y axis, mirroring its island vertically.
            _cap.SetUVParams(new Matrix2d(Vector2.right, -Vector3.up, UVOffsetConus));


            // Side strips start at y = 2.1·cR, above the cap islands.
            Vector2 UVOffsetRadiusFillet = new Vector2(0f, cR * 2.1f);

            // X marks along the strip: g1 after the rim fillet, g2 at Radius, g3 after the slice
            // fillet, g4 at g3 + cR. With 1, 0.2 and 0.1 these are 0.2, 1, 1.1 and 1.9.
            float g0 = UVOffsetRadiusFillet.x;
            float g1 = g0 + clampedFilletRadius;
            float g2 = UVOffsetRadiusFillet.x + Radius;
            float g3 = g2 + cSliceRadius;
            float g4 = g3 + Radius - clampedFilletRadius;

            // yMiddle and yEnd bound the centre piece inside the slice fillets; yStartRadius and
            // yEndRadius sit inside the rim fillets.
            float yStart = UVOffsetRadiusFillet.y;
            float yMiddle = yStart + cSliceRadius;
            float yEnd = yMiddle + Height - cSliceRadius * 2f;
            float yStartRadius = UVOffsetRadiusFillet.y + clampedFilletRadius;
            float yEndRadius = UVOffsetRadiusFillet.y + Height - clampedFilletRadius;

            Vector2 UVOffsetBottom0 = new Vector2(g1, yStartRadius);
            Vector2 UVOffsetTop0 = new Vector2(g1, yEndRadius);

            // corner1 is placed at g1 with a leftward axis, corner0 at g4 facing right; the
            // underscore twins use a downward Y axis.
            corner1.SetUVParams(new Matrix2d(-Vector2.right, Vector2.up, UVOffsetTop0), clampedFilletRadius, cSliceRadius);
            _corner1.SetUVParams(new Matrix2d(-Vector2.right, -Vector2.up, UVOffsetBottom0), clampedFilletRadius, cSliceRadius);

            Vector2 UVOffsetBottom1 = new Vector2(g4, yStartRadius);
            Vector2 UVOffsetTop1 = new Vector2(g4, yEndRadius);
            corner0.SetUVParams(new Matrix2d(Vector2.right, Vector2.up, UVOffsetTop1), clampedFilletRadius, cSliceRadius);
            _corner0.SetUVParams(new Matrix2d(Vector2.right, -Vector2.up, UVOffsetBottom1), clampedFilletRadius, cSliceRadius);

            Vector2 centerOffset0 = new Vector2(g2, yEnd);
            Vector2 centerOffset1 = new Vector2(g2, yMiddle);

            center.SetUVParams(new Matrix2d(Vector2.right * cSliceRadius, Vector2.up * cSliceRadius, centerOffset0));
            _center.SetUVParams(new Matrix2d(Vector2.right * cSliceRadius, -Vector2.up * cSliceRadius, centerOffset1));


            float filletUVWidth;
            {
                // Fillet width is the swept angle minus twice corner0's angular offset, times
                // Radius.
                Vector3 v = corner0[0, 0].Parent.Position;
                float angle = Mathf.Atan2(v.z, v.x);
                filletUVWidth = (startAngle - angle * 2f) * Radius;

                // Stacks the bottom fillet band, then the top one, upward; each band has height
                // clampedFilletRadius·r90.
                UVOffsetRadiusFillet.y += Height + clampedFilletRadius * r90 + cR * 0.1f;
                _radiusFillet.SetUVParams(new Matrix2d(Vector2.right * filletUVWidth, -Vector2.up * clampedFilletRadius * r90, UVOffsetRadiusFillet));

                UVOffsetRadiusFillet.y += Height - clampedFilletRadius * 2;
                radiusFillet.SetUVParams(new Matrix2d(Vector2.right * filletUVWidth, Vector2.up * (clampedFilletRadius * r90), UVOffsetRadiusFillet));
            }


            for (int i = 0; i < mapVertices.Count; i++) {
                mUVs[i] = mapVertices[i].UV * UVTexelToUnitRatio + UVOffset;
            }
            m.uv = mUVs;
            m.RecalculateTangents();
        }


        #region Propeties

        /// <summary>
        /// The rim fillet is limited to half the height and a third of the radius.
        /// </summary>
        public override float MaxFilletRadius {
            get {
                return Mathf.Min(Height / 2f, Radius / 3f);
            }
        }

        /// <summary>
        /// l is the arc length; the result is FilletRadius clamped to MaxFilletRadius and l/4. At
        /// 90° and Radius 1, l/4 is about 0.39.
        /// </summary>
        public float MaxSliceFilletRadius {
            get {
                float l = Angle * Mathf.Deg2Rad * Radius;
                return Mathf.Clamp(FilletRadius, 0, Mathf.Min(MaxFilletRadius, l / 4f));
            }
        }
        #endregion

        /// <summary>
        /// The integer Random.Range gives angles 30..359. RadiusSegments is Angle/8 truncated (100
        /// becomes 12), and Apply raises anything below 6.
        /// </summary>
        public static Pie Create(bool radomizeSize) {
            GameObject prim = new GameObject("New Fillet Pie");
            Pie pie = prim.AddComponent<Pie>();

            if (radomizeSize) {
                pie.Angle = Random.Range(30, 360);
                pie.Height = Random.Range(1f, 2f);
                pie.Radius = Random.Range(1, 1.7f);
                pie.SliceFilletRadius = Random.Range(0.05f, 0.5f);
                pie.FilletRadius = Random.Range(0.05f, 0.5f);
                pie.RadiusSegments = (int)(pie.Angle / 8f);
                pie.SliceFilletSegments = 6;
                pie.FilletSegments = 6;
            }

            prim.GetComponent<MeshRenderer>().material = pie.GetRandomDefaultMaterial();
            pie.Apply();
            return pie;
        }
    }
}
