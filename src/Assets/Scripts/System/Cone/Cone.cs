/*
 * Builds a filleted cone as a Unity mesh from two revolved fillet profiles and two flat caps.
 * Apply compares each public parameter with a private shadow copy and clamps the ones that
 * changed. It then runs only the stages that are needed, always in the order topology, size, UV.
 * The topology stage creates the elements and registers their vertices in the shared mapVertices
 * list, and the size stage positions them through their Parent vertices. The UV stage reads the
 * fillet arcs and clamped radii that the size stage leaves behind, so the order matters.
 */
using UnityEngine;

using Debug = UnityEngine.Debug;

namespace ExtendedPrimitives
{
    [AddComponentMenu("ExtendedPrimitives/Cone")]
    public class Cone : ConePrimitive
    {
        /// <summary>
        /// Requested fillet radius. Apply clamps it to 0..8, and OnChangeSize further limits the
        /// value actually used, which it keeps in clampedTopFilletRadius.
        /// </summary>
        public float TopFilletRadius = 0.1f;
        public float BottomFilletRadius = 0.05f;

        public int RadiusSegments = 64;
        public int TopFilletSegments = 8;
        public int BottomFilletSegments = 8;

        /// <summary>
        /// Shadow copies of the last applied values. Apply compares against them to detect changes,
        /// so each edit triggers a rebuild only once.
        /// </summary>
        private float _topFilletRadius;
        /// <summary>
        /// Fillet radius actually used after it is fitted to the height and cap. OnChangeSize sets
        /// it and OnChangeUV reads it.
        /// </summary>
        private float clampedTopFilletRadius;
        private float _bottomFilletRadius;
        private float clampedBottomFilletRadius;
        private int _radiusSegments;
        private int _topFilletSegments;
        private int _bottomFilletSegments;

        /// <summary>
        /// Rebuilt by OnChangeTopology; OnChangeSize and OnChangeUV assume these already exist.
        /// </summary>
        public RadialFillet topFillet;
        public RadialFillet bottomFillet;
        public CircleCap topCap;
        public CircleCap bottomCap;

        private void OnEnable()
        {
            // Invalidates the segment shadow so the next Apply sees RadiusSegments as changed and
            // rebuilds topology, size and UVs, unless RadiusSegments itself is -1.
            _radiusSegments = -1;
        }

        public override bool Apply()
        {
            bool paramSizeChanged = false;
            bool paramTopologyChanged = false;
            bool paramUVChanged = false;
            // Base and cone parameters are checked first; they can raise the same flags through
            // ref.
            UpdateBaseParams(ref paramSizeChanged, ref paramTopologyChanged, ref paramUVChanged);
            UpdateConeParams(ref paramSizeChanged);

            if (TopFilletRadius != _topFilletRadius)
            {
                TopFilletRadius = Mathf.Clamp(TopFilletRadius, 0f, 8f);
                // Writing the clamped value to both the field and its shadow means the next call
                // finds them equal and does no work.
                _topFilletRadius = TopFilletRadius;
                paramSizeChanged = true;
            }

            if (BottomFilletRadius != _bottomFilletRadius)
            {
                BottomFilletRadius = Mathf.Clamp(BottomFilletRadius, 0f, 8f);
                _bottomFilletRadius = BottomFilletRadius;
                paramSizeChanged = true;
            }


            // Segment counts change the vertex and triangle layout, so they raise the topology
            // flag rather than the size flag.
            if (BottomFilletSegments != _bottomFilletSegments)
            {
                BottomFilletSegments = Mathf.Clamp(BottomFilletSegments, 1, 32);
                _bottomFilletSegments = BottomFilletSegments;
                paramTopologyChanged = true;
            }

            if (TopFilletSegments != _topFilletSegments)
            {
                TopFilletSegments = Mathf.Clamp(TopFilletSegments, 1, 32);
                _topFilletSegments = TopFilletSegments;
                paramTopologyChanged = true;
            }

            if (RadiusSegments != _radiusSegments)
            {
                RadiusSegments = Mathf.Clamp(RadiusSegments, 3, 128);
                _radiusSegments = RadiusSegments;
                paramTopologyChanged = true;
            }

            // The stages cascade. A topology rebuild makes new vertices with no positions or UVs,
            // so size and UV must follow. A size change alters fillet lengths that the UV layout
            // depends on. Returns true when anything was rebuilt.
            if (paramTopologyChanged)
            {
                OnChangeTopology();
                OnChangeSize();
                OnChangeUV();
                return true;
            }

            if (paramSizeChanged)
            {
                OnChangeSize();
                OnChangeUV();
                return true;
            }

            if (paramUVChanged)
            {
                OnChangeUV();
                return true;
            }
            return false;
        }

        //Topology
        private void OnChangeTopology()
        {
            CheckTopologyRequared();
            // Both fillets add their vertices to mapVertices as they are built, so the order of
            // construction fixes vertex indices.
            topFillet = new RadialFillet(this, RadiusSegments, 
                TopFilletSegments, false);
            bottomFillet = new RadialFillet(this, RadiusSegments, 
                BottomFilletSegments, false);

            // Ties the two fillets' side-facing arcs together, which leaves topFillet.BottomArc
            // and bottomFillet.TopArc free for the caps.
            Connect(bottomFillet.BottomArc, topFillet.TopArc);

            topCap = new CircleCap(this, topFillet.BottomArc, false);
            // The bottom cap gets true here where the top cap gets false, and it gets the opposite
            // normal flag in OnChangeSize, because it faces the other way.
            bottomCap = new CircleCap(this, bottomFillet.TopArc, true);

            // Buffers are sized only after every element has added its vertices to mapVertices.
            mVertices = new Vector3[mapVertices.Count];
            mNormals = new Vector3[mapVertices.Count];
            mUVs = new Vector2[mapVertices.Count];
            // Clearing first and assigning vertices before triangles keeps Unity from rejecting
            // triangle indices that exceed the old vertex count.
            m.Clear();
            m.vertices = mVertices;
            m.triangles = triangles.ToArray();
            m.triangles = triangles.ToArray();
        }

        //Size
        private void OnChangeSize()
        {
            // The profile lies in the XY plane, with the top corner at (TopRadius, Height) and the
            // bottom corner at (BottomRadius, 0); RadialFillet later revolves it around Y.
            float topY = Height;
            float bottomY = 0;
            Vector3 top = new Vector3(TopRadius, topY, 0);
            Vector3 bottom = new Vector3(BottomRadius, bottomY, 0);
            // Direction of the side line from the bottom corner to the top corner. For example,
            // equal radii give Atan2(Height, 0), a quarter turn and a vertical wall; TopRadius
            // below BottomRadius tilts it past that, toward the axis.
            float a = Mathf.Atan2(Height, (TopRadius - BottomRadius)); // plane line angle and axis
            float angleTop = r180 - a; // plane line angle and side
            // angleBottom works out to r180 - (r180 - a), which is a. So the top fillet spans a
            // and the bottom fillet spans r180 - a.
            float angleBottom = r180 - angleTop; // around plane line angle

            float angleFilletTop = angleBottom; //corner arc angular length top
            float angleFilletBottom = r180 - a; //corner arc angular length bottom

            //fillets
            float bisectorAngleTop = r180 + angleFilletTop / 2;
            // The top fillet starts at direction r180 and sweeps angleFilletTop, so this half-way
            // direction is the corner's bisector, along which the fillet centre lies.
            Vector3 bisectorVectorTop = new Vector3(Mathf.Cos(bisectorAngleTop), Mathf.Sin(bisectorAngleTop), 0);
            float bisectorAngleBottom = a + angleFilletBottom / 2;
            Vector3 bisectorVectorBottom = new Vector3(Mathf.Cos(bisectorAngleBottom), Mathf.Sin(bisectorAngleBottom), 0);

            // A fillet of radius r has its centre where the bisector is r away from the cap line,
            // which is r divided by the bisector's absolute slope away from the corner
            // horizontally. Keeping that within the cap radius R gives r up to R times the slope.
            // With the bisector at 45 degrees the limit equals R.
            float maxBottomFilletRadius = Mathf.Abs(BottomRadius * bisectorVectorBottom.y / bisectorVectorBottom.x);
            // Height/2 keeps the two fillets from overlapping along a short wall; the smaller of
            // the two limits wins.
            clampedBottomFilletRadius = Mathf.Clamp(BottomFilletRadius, 0, Height / 2);
            clampedBottomFilletRadius = Mathf.Clamp(clampedBottomFilletRadius, 0, maxBottomFilletRadius);
            float maxTopFilletRadius = Mathf.Abs(TopRadius * bisectorVectorTop.y / bisectorVectorTop.x);
            clampedTopFilletRadius = Mathf.Clamp(TopFilletRadius, 0, Height / 2);
            clampedTopFilletRadius = Mathf.Clamp(clampedTopFilletRadius, 0, maxTopFilletRadius);

            // The top fillet starts from direction r180, along the top cap; the bottom fillet
            // starts from a, along the side line.
            topFillet.SetSizeParams(top, r180, angleFilletTop, clampedTopFilletRadius, FlipNormals);
            bottomFillet.SetSizeParams(bottom, a, angleFilletBottom, clampedBottomFilletRadius, FlipNormals);

            topCap.SetSizeParams(Height, FlipNormals);
            bottomCap.SetSizeParams(0f, !FlipNormals);

            for (int i = 0; i < mapVertices.Count; i++)
            {
                // Positions and normals live on Parent vertices, which several map vertices may
                // share, so each map vertex copies its parent's values into its own slot.
                mVertices[i] = mapVertices[i].Parent.Position;
                mNormals[i] = mapVertices[i].Parent.Normal;
            }

            m.vertices = mVertices;
            m.normals = mNormals;

            // A new Bounds starts at the origin, so encapsulating the four corners gives a box
            // padded 10% past the larger radius. For example, radii 1 and 2 give x and z extents
            // of 2.2.
            ObjectBounds = new Bounds();
            ObjectBounds.Encapsulate(new Vector3(BottomRadius * 1.1f, bottomY, BottomRadius * 1.1f));
            ObjectBounds.Encapsulate(new Vector3(-BottomRadius * 1.1f, bottomY, -BottomRadius * 1.1f));
            ObjectBounds.Encapsulate(new Vector3(TopRadius * 1.1f, topY, TopRadius * 1.1f));
            ObjectBounds.Encapsulate(new Vector3(-TopRadius * 1.1f, topY, -TopRadius * 1.1f));
            m.bounds = ObjectBounds;
        }

        private void OnDrawGizmosSelected()
        {
            Bounds bounds = m.bounds;
        }

        //Map
        private void OnChangeUV()
        {
            // Both fillets share a U span of rMax times r360. Each fillet's V span is its fillet
            // Length times its clamped radius.
            float rMax = Mathf.Max(TopRadius, BottomRadius);
            Vector2 topFilletUVSize = new Vector2(rMax * r360,
                topFillet.fillet.Length * clampedTopFilletRadius);
            Vector2 bottomFilletUVSize = new Vector2(topFilletUVSize.x,
                bottomFillet.fillet.Length * clampedBottomFilletRadius);
            // The bottom fillet's band ends at V = 0 and extends below it.
            float offsetY = -bottomFilletUVSize.y;
            bottomFillet.SetMapParams(new Matrix2d(
                Vector2.right * bottomFilletUVSize.x, Vector2.up * bottomFilletUVSize.y, new Vector2(0, offsetY)));

            // Example: Height 2, both clamped radii 0.1 and both bands 0.15 tall give offsetY =
            // -0.15 + 2 - 0.15 - 0.2 = 1.5, so the top band covers V 1.5 to 1.65.
            offsetY += Height - topFilletUVSize.y  
                - clampedBottomFilletRadius 
                - clampedTopFilletRadius;
            topFillet.SetMapParams(new Matrix2d(
                Vector2.right * topFilletUVSize.x, Vector2.up * topFilletUVSize.y, new Vector2(0, offsetY)));

            // The caps sit in a row above the fillets with a 5% gap. The top cap is centred at U =
            // rMax and the bottom cap at 3.05 times rMax, so two discs of radius up to rMax do not
            // overlap. The bottom cap's V axis is negated, which mirrors it.
            offsetY += rMax * 1.05f;
            topCap.SetMapParams(new Matrix2d(Vector2.right * TopRadius,
                Vector2.up * TopRadius, new Vector2(rMax, offsetY)));
            bottomCap.SetMapParams(new Matrix2d(Vector2.right * BottomRadius,
                -Vector2.up * BottomRadius, new Vector2(rMax + rMax + rMax * 1.05f, offsetY)));

            for (int i = 0; i < mapVertices.Count; i++)
            {
                // UVTile and UVOffset scale and shift the whole layout as the last step.
                mUVs[i] = mapVertices[i].UV * UVTile + UVOffset;
            }
            m.uv = mUVs;
        }

        /// <summary>
        /// Creates a GameObject with a Cone and builds its mesh at once. AddComponent runs
        /// OnEnable, so this first Apply does a full topology build. GetComponent must find a
        /// MeshRenderer on the new object.
        /// </summary>
        public static Cone Create(bool radomizeSize)
        {
            GameObject go = new GameObject("New Fillet Cone");
            Cone conus = go.AddComponent<Cone>();
            if (radomizeSize)
            {
                // The random ranges keep every dimension between 0.3 and 2 and each fillet between
                // 0.05 and 1; OnChangeSize later trims fillets that do not fit.
                conus.TopRadius = Random.Range(0.3f, 2f);
                conus.BottomRadius = Random.Range(0.3f, 2f);
                conus.Height = Random.Range(0.3f, 2f);
                conus.BottomFilletRadius = Random.Range(0.05f, 1.0f);
                conus.TopFilletRadius = Random.Range(0.05f, 1.0f);
                conus.RadiusSegments = 32;
            }
            go.GetComponent<MeshRenderer>().material = conus.GetRandomDefaultMaterial();
            conus.Apply();
            return conus;
        }
    }
}
