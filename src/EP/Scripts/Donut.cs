/*
 * Builds a slice of a thick ring, limited by Angle, whose outer rim, inner rim and two cut ends
 * all have rounded edges. Apply merges flags from the base, the radial parameters and its own
 * cached radii and segment counts. It then runs topology, size and UV rebuilds in that order, with
 * each heavier step also running the lighter ones after it. Topology creates eight PieCorner
 * pieces at the two slice ends and stitches their arcs together. It then sweeps four
 * PieOuterFillet arcs between matching corners and closes the inner wall with a straight edge.
 * Size clamps the three fillet radii against each other and places every piece. UV lays the arcs
 * out as stacked strips and the end caps as two side-by-side patches.
 */
using UnityEngine;

namespace ExtendedPrimitives
{
  [AddComponentMenu("ExtendedPrimitives/Donut")]
  public class Donut : RadialExtendedPrimitive
  {
    /// <summary>
    /// Cached copies from the last Apply. Any difference from a public field marks a rebuild.
    /// </summary>
    private float _radius;
    private float _innerRadius;

    /// <summary>
    /// The requested slice fillet radius is cached. The clamped value computed in OnChangeSize is
    /// what geometry and UVs use.
    /// </summary>
    private float _sliceFilletRadius;
    private float clampedSliceFilletRadius;

    private float _innerFilletRadius;
    private float clampedInnerFilletRadius;

    private int _radiusSegments;
    private int _sliceFilletSegments;
    private int _innerFilletSegments;

    /// <summary>
    /// corner is an outer piece and icorner an inner one, while 0 and 1 are the two slice ends. An
    /// underscore marks the mirrored partner of the same-named piece, filled by SetParamsMirroredY.
    /// </summary>
    public PieCorner corner0;
    public PieCorner _corner0;
    public PieCorner icorner0;
    public PieCorner _icorner0;
    public PieCorner corner1;
    public PieCorner _corner1;
    public PieCorner icorner1;
    public PieCorner _icorner1;

    /// <summary>
    /// Each arc sweeps from an end-0 corner's BottomArc to the matching end-1 corner's, so its end
    /// vertices coincide with those corners.
    /// </summary>
    public PieOuterFillet radiusArc;
    public PieOuterFillet _radiusArc;
    public PieOuterFillet iradiusArc;
    public PieOuterFillet _iradiusArc;

    /// <summary>
    /// Joins the top arcs of _iradiusArc and iradiusArc to close the inner wall.
    /// </summary>
    public StrightEdge InnerConnection;

    //PUBLICS
    public float Radius = 1;
    public float InnerRadius = 0.5f;

    public float SliceFilletRadius = 0.1f;
    public float InnerFilletRadius = 0.1f;

    public int RadiusSegments = 64;
    public int SliceFilletSegments = 8;
    public int InnerFilletSegments = 8;

    void OnEnable()
    {
      // The -1 values force the next comparisons to differ. The other caches start at zero, which
      // differs from the public defaults. Apply is called right away, so an enabled donut always
      // has a mesh.
      _radiusSegments = -1;
      _filletRadius = -1;
      _sliceFilletRadius = -1;
      _innerFilletRadius = -1;

      Apply();
    }

    public override bool Apply()
    {
      bool requiredTopologyChange = false;
      bool requiredSizeChange = false;
      bool requiredUVChange = false;

      UpdateBaseParams(ref requiredSizeChange, ref requiredTopologyChange, ref requiredUVChange);
      // The radial parameters can raise only the size flag.
      UpdateRadialParams(ref requiredSizeChange);

      if (_radius != Radius)
      {
        // The radius is clamped to 0..128 and then raised to at least InnerRadius. For example,
        // Radius 0.3 with InnerRadius 0.5 becomes 0.5. InnerRadius is then clamped against this
        // updated Radius.
        Radius = Mathf.Clamp(Radius, 0, 128);
        Radius = Mathf.Clamp(Radius, InnerRadius, 128);
        requiredSizeChange = true;
        _radius = Radius;
      }
      if (_innerRadius != InnerRadius)
      {
        InnerRadius = Mathf.Clamp(InnerRadius, 0, Radius);
        _innerRadius = InnerRadius;
        requiredSizeChange = true;
      }
      if (_sliceFilletRadius != SliceFilletRadius)
      {
        // The fillet radii are not clamped here, so the public fields keep the user's values. The
        // clamping happens in OnChangeSize.
        _sliceFilletRadius = SliceFilletRadius;
        requiredSizeChange = true;
      }

      if (_innerFilletRadius != InnerFilletRadius)
      {
        _innerFilletRadius = InnerFilletRadius;
        requiredSizeChange = true;
      }

      if (_sliceFilletSegments != SliceFilletSegments)
      {
        SliceFilletSegments = Mathf.Clamp(SliceFilletSegments, 1, 32);
        _sliceFilletSegments = SliceFilletSegments;
        requiredTopologyChange = true;
      }

      if (_innerFilletSegments != InnerFilletSegments)
      {
        InnerFilletSegments = Mathf.Clamp(InnerFilletSegments, 1, 32);
        _innerFilletSegments = InnerFilletSegments;
        requiredTopologyChange = true;
      }

      if (_radiusSegments != RadiusSegments)
      {
        RadiusSegments = Mathf.Clamp(RadiusSegments, 2, 128);
        // The slice segment count is capped below the radius segments. For example, RadiusSegments
        // 4 with SliceFilletSegments 8 gives 3.
        SliceFilletSegments = Mathf.Clamp(SliceFilletSegments, 1, RadiusSegments - 1);
        requiredTopologyChange = true;
        _radiusSegments = RadiusSegments;
      }

      if (requiredTopologyChange)
      {
        OnChangeTopology();
        OnChangeSize();
        OnChangeUV();
      }
      else if (requiredSizeChange)
      {
        OnChangeSize();
        OnChangeUV();
      }
      else if (requiredUVChange)
      {
        OnChangeUV();
      }
      else
        return false;

      return true;
    }
    void OnChangeTopology()
    {
      CheckTopologyRequared();

      //BOTTOM

      corner0 = new PieCorner(this, SliceFilletSegments, FilletSegments, false);
      _corner0 = new PieCorner(this, SliceFilletSegments, FilletSegments, true);
      icorner0 = new PieCorner(this, SliceFilletSegments, InnerFilletSegments, false);
      _icorner0 = new PieCorner(this, SliceFilletSegments, InnerFilletSegments, true);
      Connect(_icorner0.RightArc, icorner0.RightArc);
      Connect(icorner0.LeftArc, corner0.RightArc);
      Connect(_corner0.RightArc, _icorner0.LeftArc);
      Connect(corner0.LeftArc, _corner0.LeftArc);
      Connect(icorner0.TopArc, _icorner0.TopArc);
      Connect(corner0.TopArc, _corner0.TopArc);

      AddPQuad(_icorner0.FirstTop, icorner0.FirstTop, corner0.LastTop, _corner0.LastTop, false);


      // End 1 swaps the mirrored flags and the Connect argument order of end 0, and its cap quad
      // passes true where end 0 passes false.
      corner1 = new PieCorner(this, SliceFilletSegments, FilletSegments, true);
      _corner1 = new PieCorner(this, SliceFilletSegments, FilletSegments, false);
      icorner1 = new PieCorner(this, SliceFilletSegments, InnerFilletSegments, true);
      _icorner1 = new PieCorner(this, SliceFilletSegments, InnerFilletSegments, false);
      Connect(icorner1.RightArc, _icorner1.RightArc);
      Connect(corner1.RightArc, icorner1.LeftArc);
      Connect(_icorner1.LeftArc, _corner1.RightArc);
      Connect(_corner1.LeftArc, corner1.LeftArc);
      Connect(_icorner1.TopArc, icorner1.TopArc);
      Connect(_corner1.TopArc, corner1.TopArc);

      AddPQuad(_icorner1.FirstTop, icorner1.FirstTop, corner1.LastTop, _corner1.LastTop, true);

      // The arcs must follow the corners because they are built from the corners' BottomArc
      // vertices.
      radiusArc = new PieOuterFillet(this, RadiusSegments, FilletSegments, corner0.BottomArc, corner1.BottomArc, false);
      _radiusArc = new PieOuterFillet(this, RadiusSegments, FilletSegments, _corner0.BottomArc, _corner1.BottomArc, true);
      iradiusArc = new PieOuterFillet(this, RadiusSegments, InnerFilletSegments, icorner0.BottomArc, icorner1.BottomArc, false);
      _iradiusArc = new PieOuterFillet(this, RadiusSegments, InnerFilletSegments, _icorner0.BottomArc, _icorner1.BottomArc, true);
      // These three connections, together with InnerConnection, close the cross-section loop of
      // the four swept arcs.
      Connect(_radiusArc.BottomArc, radiusArc.BottomArc);
      Connect(radiusArc.TopArc, iradiusArc.BottomArc);
      Connect(_iradiusArc.BottomArc, _radiusArc.TopArc);

      InnerConnection = new StrightEdge(this, _iradiusArc.TopArc, iradiusArc.TopArc, false);

      // Normals are not set here. OnChangeSize writes both positions and normals.
      mVertices = new Vector3[mapVertices.Count];
      mNormals = new Vector3[mapVertices.Count];
      mUVs = new Vector2[mapVertices.Count];

      m.Clear();
      m.vertices = mVertices;
      m.triangles = triangles.ToArray();
    }
    void OnChangeSize()
    {
      // Angle 30 gives rad ≈ 0.524.
      float rad = Angle * Mathf.Deg2Rad;
      float sizeX = Radius - InnerRadius;

      // For example, Radius 1, InnerRadius 0.5 and Height 1 give sizeX 0.5. FilletRadius 0.4 is
      // first capped at 0.5, then at sizeX/2, giving 0.25.
      clampedFilletRadius = Mathf.Clamp(FilletRadius, 0, Mathf.Min(Height / 2, Radius / 2));
      clampedFilletRadius = Mathf.Clamp(clampedFilletRadius, 0, sizeX / 2);

      // The inner fillet gets the ring width left over by the outer fillet, here 0.5 − 0.25 =
      // 0.25. It is then capped at half the height and half the radius.
      clampedInnerFilletRadius = Mathf.Clamp(InnerFilletRadius, 0, sizeX - clampedFilletRadius);
      clampedInnerFilletRadius = Mathf.Clamp(clampedInnerFilletRadius, 0, Mathf.Min(Height / 2, Radius / 2));

      // The slice fillet fits within both rim fillets, within half the inner radius, and within
      // half the inner arc length. With Angle 30 the last cap is 0.524 × 0.5 / 2 ≈ 0.131.
      clampedSliceFilletRadius = Mathf.Clamp(SliceFilletRadius, 0, Mathf.Min(clampedInnerFilletRadius, clampedFilletRadius));
      clampedSliceFilletRadius = Mathf.Clamp(clampedSliceFilletRadius, 0, InnerRadius / 2);
      clampedSliceFilletRadius = Mathf.Clamp(clampedSliceFilletRadius, 0, rad * InnerRadius / 2);

      float height = Height;

      // Only end 0 receives explicit sizes. End 1 is derived from end 0 using the slice angle, and
      // the underscore pieces are mirrored at Height.
      corner0.SetSizeParams(height, Radius, clampedSliceFilletRadius, clampedFilletRadius, !FlipNormals);
      _corner0.SetParamsMirroredY(corner0, Height);

      corner1.SetSizeParamsMirroredZ(corner0, rad);
      _corner1.SetParamsMirroredY(corner1, Height);

      icorner0.SetSizeParamsInner(height, InnerRadius + clampedInnerFilletRadius * 2, clampedSliceFilletRadius, clampedInnerFilletRadius, !FlipNormals);
      _icorner0.SetParamsMirroredY(icorner0, Height);

      icorner1.SetSizeParamsMirroredZ(icorner0, rad);
      _icorner1.SetParamsMirroredY(icorner1, Height);

      radiusArc.SetSizeParams(height, Radius, clampedFilletRadius, clampedSliceFilletRadius, rad, FlipNormals);
      iradiusArc.SetSizeParams(height, Radius, clampedInnerFilletRadius, clampedSliceFilletRadius, rad, FlipNormals);
      _radiusArc.SetParamsMirroredY(radiusArc, Height);
      _iradiusArc.SetParamsMirroredY(iradiusArc, Height);

      for (int i = 0; i < mapVertices.Count; i++)
      {
        // Every map vertex takes both position and normal from its parent, so vertices that share
        // a parent agree.
        mVertices[i] = mapVertices[i].Parent.Position;
        mNormals[i] = mapVertices[i].Parent.Normal;
      }
      m.vertices = mVertices;
      m.normals = mNormals;
      // The bounds centre at half height and use the full outer diameter whatever Angle is.
      ObjectBounds.center = new Vector3(0, Height / 2f, 0);
      ObjectBounds.size = new Vector3(Radius * 2f, Height, Radius * 2f);
      m.bounds = ObjectBounds;
    }
    void OnChangeUV()
    {
      float rad = Angle * Mathf.Deg2Rad;
      float filletArcLength = clampedFilletRadius * r90;
      float innerFilletArcLength = clampedInnerFilletRadius * r90;
      Vector2 UVsoffset = new Vector2(0, 0);

      // bias is the XZ angle of the first outer corner vertex. decl is the sweep left after
      // removing bias at both ends, and total is that sweep's length at Radius. For example, rad
      // 1.0, bias 0.1 and Radius 1.5 give total 1.2.
      Vector3 cp = corner0[0, 0].Parent.Position;
      float bias = Mathf.Atan2(cp.z, cp.x);
      float decl = (rad - bias * 2);
      float total = decl * Radius;

      float bot = Height - clampedFilletRadius * 2;
      float bot2 = Height - clampedInnerFilletRadius * 2;
      float sizeX = Radius - InnerRadius;

      // The strips stack in V. After each arc is placed, the running offset advances by the next
      // flat span: ring width, outer side height, ring width, then inner side height plus the
      // inner fillet. The underscore arcs run downward from their offset and the others run
      // upward.
      UVsoffset.y += innerFilletArcLength;
      _iradiusArc.SetUVParams(new Matrix2d(Vector2.right * total, -Vector2.up * innerFilletArcLength, UVsoffset)); UVsoffset.y += sizeX;
      _radiusArc.SetUVParams(new Matrix2d(Vector2.right * total, -Vector2.up * filletArcLength, UVsoffset)); UVsoffset.y += bot;
      radiusArc.SetUVParams(new Matrix2d(Vector2.right * total, Vector2.up * filletArcLength, UVsoffset)); UVsoffset.y += sizeX;
      iradiusArc.SetUVParams(new Matrix2d(Vector2.right * total, Vector2.up * innerFilletArcLength, UVsoffset)); UVsoffset.y += bot2 + innerFilletArcLength;
      // The inner wall strip swaps axes: its sweep runs along −V and its height along U.
      InnerConnection.SetUVSize(new Matrix2d(-Vector2.up * total, Vector2.right * bot2, UVsoffset));

      // The end caps start above the strips, with an extra gap of 0.2 outer fillets.
      Vector2 sOffset = new Vector2(UVsoffset.x + clampedFilletRadius, UVsoffset.y + clampedFilletRadius * 0.2f);
      Vector2 offset;
      Matrix2d mat;
      // The flat ring width between the two rim fillets. For example, 1 − 0.5 − 0.25 − 0.25 = 0.
      float sizeX2 = Radius - InnerRadius - clampedFilletRadius - clampedInnerFilletRadius;

      //clock
      offset = new Vector2(sOffset.x, sOffset.y + clampedFilletRadius);
      mat = new Matrix2d(-Vector2.right, -Vector2.up, offset);
      _corner1.SetUVParams(mat, clampedFilletRadius, clampedSliceFilletRadius);

      offset = new Vector2(sOffset.x + sizeX2, sOffset.y + clampedInnerFilletRadius);
      mat = new Matrix2d(-Vector2.up, Vector2.right, offset);
      _icorner1.SetUVParams(mat, clampedInnerFilletRadius, clampedSliceFilletRadius);

      offset = new Vector2(sOffset.x + sizeX2, sOffset.y + Height - clampedInnerFilletRadius);
      mat = new Matrix2d(-Vector2.up, -Vector2.right, offset);
      icorner1.SetUVParams(mat, clampedInnerFilletRadius, clampedSliceFilletRadius);

      offset = new Vector2(sOffset.x, sOffset.y + Height - clampedFilletRadius);
      mat = new Matrix2d(-Vector2.right, Vector2.up, offset);
      corner1.SetUVParams(mat, clampedFilletRadius, clampedSliceFilletRadius);


      // Moves right for the end-0 patch by the ring width plus 1.2 inner fillets minus one outer
      // fillet. With the numbers above that is 0.5 + 0.3 − 0.25 = 0.55.
      sOffset.x += Radius - InnerRadius + clampedInnerFilletRadius * 1.2f - clampedFilletRadius;

      // End 0 mirrors the end-1 layout, with the outer pieces at sizeX2 and the inner pieces at
      // the left.
      offset = new Vector2(sOffset.x + sizeX2, sOffset.y + clampedFilletRadius);
      mat = new Matrix2d(Vector2.right, -Vector2.up, offset);
      _corner0.SetUVParams(mat, clampedFilletRadius, clampedSliceFilletRadius);

      offset = new Vector2(sOffset.x, sOffset.y + clampedInnerFilletRadius);
      mat = new Matrix2d(Vector2.up, Vector2.right, offset);
      _icorner0.SetUVParams(mat, clampedInnerFilletRadius, clampedSliceFilletRadius);

      offset = new Vector2(sOffset.x, sOffset.y + Height - clampedInnerFilletRadius);
      mat = new Matrix2d(Vector2.up, -Vector2.right, offset);
      icorner0.SetUVParams(mat, clampedInnerFilletRadius, clampedSliceFilletRadius);

      offset = new Vector2(sOffset.x + sizeX2, sOffset.y + Height - clampedFilletRadius);
      mat = new Matrix2d(Vector2.right, Vector2.up, offset);
      corner0.SetUVParams(mat, clampedFilletRadius, clampedSliceFilletRadius);

      for (int i = 0; i < mapVertices.Count; i++)
      {
        // The layout is scaled by UVTile and shifted by UVOffset. Tangents follow the new UVs.
        mUVs[i] = mapVertices[i].UV * UVTile + UVOffset;
      }
      m.uv = mUVs;
      m.RecalculateTangents();
    }

    public static Donut Create(bool radomizeSize)
    {
      var obj = new GameObject("New Fillet Donut");
      var primitive = obj.AddComponent<Donut>();

      if (radomizeSize)
      {
        // Random.Range with int arguments gives an int from 30 to 359. RadiusSegments then follows
        // the angle, so 180 gives 22.
        primitive.Angle = Random.Range(30, 360);
        primitive.Height = Random.Range(1, 2f);
        primitive.Radius = Random.Range(1, 1.7f);
        primitive.InnerRadius = Random.Range(0.1f, primitive.Radius / 2);
        primitive.SliceFilletRadius = Random.Range(0.05f, 0.5f);
        primitive.InnerFilletRadius = Random.Range(0.05f, 0.5f);
        primitive.FilletRadius = Random.Range(0.05f, 0.5f);
        primitive.RadiusSegments = (int)(primitive.Angle / 8);
        primitive.SliceFilletSegments = 6;
        primitive.FilletSegments = 6;
        primitive.InnerFilletSegments = 6;
      }

      obj.GetComponent<MeshRenderer>().material = primitive.GetRandomDefaultMaterial();

      // OnEnable already built a default mesh during AddComponent. This call rebuilds it with the
      // randomised values.
      primitive.Apply();

      return primitive;
    }
  }
}
