/*
 * Builds a box mesh whose edges and corners are rounded by a fillet, and rebuilds it only as far
 * as changed inputs require. Apply compares Width and Length with cached copies, then lets
 * UpdateBaseParams raise flags for the shared settings. It picks one rebuild: topology, then size,
 * then UV, where each heavier step also runs the lighter ones after it. The order matters because
 * OnChangeTopology creates the Corners, VerticalEdges, seam vertices and arrays that the other two
 * fill in. OnChangeSize also sets clampedFilletRadius, which OnChangeUV reads. Eight corner pieces
 * are used: the four top ones are placed directly, and the four bottom ones are mirrored from
 * them.
 */
using UnityEngine;

namespace ExtendedPrimitives
{
  [AddComponentMenu("ExtendedPrimitives/Cube")]
  public class Cube : VerticalExtendedPrimitive
  {
    /// <summary>
    /// Width and Length as of the last Apply. A mismatch with the public value marks a size
    /// rebuild.
    /// </summary>
    private float _width;
    private float _length;

    /// <summary>
    /// Indices 0–3 are the top corners, one per quarter turn. Indices 4–7 are their bottom
    /// counterparts, filled by SetParamsMirroredY from 0–3.
    /// </summary>
    public FilletCorner[] Corners;
    public StrightEdge[] VerticalEdges;

    /// <summary>
    /// Extra map vertices that share their parents with the first column of VerticalEdges[0]. The
    /// side strip closes onto the same positions but with its own seam UVs.
    /// </summary>
    public MapVertex LastTop;
    public MapVertex LastBottom;

    public float Width = 1;
    public float Length = 1;

    void OnEnable()
    {
      // Resets the cached segment count when the component is enabled, so it no longer matches
      // FilletSegments and the base parameter check can flag a rebuild.
      _filletSegments = -1;
    }

    public override bool Apply()
    {
      bool requiredTopologyChange = false;
      bool requiredSizeChange = false;
      bool requiredUVChange = false;

      if (Length != _length)
      {
        // The value is clamped before it is cached, so an entry of 600 is stored as 512 in both
        // fields and the next Apply sees no change.
        Length = Mathf.Clamp(Length, 0, 512);
        _length = Length;
        requiredSizeChange = true;
      }
      if (Width != _width)
      {
        Width = Mathf.Clamp(Width, 0, 512);
        _width = Width;
        requiredSizeChange = true;
      }

      UpdateBaseParams(ref requiredSizeChange, ref requiredTopologyChange, ref requiredUVChange);

      // Returns true when any rebuild ran and false when no cached value differed.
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

    private void OnChangeTopology()
    {
      CheckTopologyRequared();

      // These are the last and first column indices of a corner arc. With FilletSegments 4, each
      // strip joins column 4 of corner i to column 0 of the next corner.
      int outerJ = FilletSegments;
      int innerJ = 0;

      // An existing array is reused, but every entry is replaced with a fresh corner below.
      if (Corners == null)
        Corners = new FilletCorner[8];

      for (int i = 0; i < 4; i++)
      {
        Corners[i] = new FilletCorner(this, FilletSegments, false);
      }
      for (int i = 4; i < 8; i++)
      {
        Corners[i] = new FilletCorner(this, FilletSegments, true);
      }

      for (int i = 0; i < 4; i++)
      {
        // The modulo wraps the ring, so corner 3 is stitched to corner 0: (3 + 1) % 4 = 0.
        int n = (i + 1) % 4;
        for (int j = 0; j < FilletSegments; j++)
        {
          AddPQuad(Corners[i][outerJ, j], Corners[i][outerJ, j + 1], Corners[n][innerJ, j + 1], Corners[n][innerJ, j], false);
        }
      }
      // The top cap lists corners 3, 2, 1, 0, while the bottom cap at the next AddPQuad lists 4,
      // 5, 6, 7, the reverse order.
      AddPQuad(Corners[3].TopVertex, Corners[2].TopVertex, Corners[1].TopVertex, Corners[0].TopVertex, false);

      for (int i = 0; i < 4; i++)
      {
        int n = (i + 1) % 4;
        for (int j = 0; j < FilletSegments; j++)
        {
          AddPQuad(Corners[4 + i][outerJ, j], Corners[4 + i][outerJ, j + 1], Corners[4 + n][innerJ, j + 1], Corners[4 + n][innerJ, j], true);
        }
      }
      AddPQuad(Corners[4].TopVertex, Corners[5].TopVertex, Corners[6].TopVertex, Corners[7].TopVertex, false);

      // Each side edge pairs a bottom corner with the top corner above it: 5 with 1, 6 with 2, 7
      // with 3, and 4 with 0.
      VerticalEdges = new StrightEdge[4];
      VerticalEdges[0] = new StrightEdge(this, Corners[5].BottomArc, Corners[1].BottomArc, true);
      VerticalEdges[1] = new StrightEdge(this, Corners[6].BottomArc, Corners[2].BottomArc, true);
      VerticalEdges[2] = new StrightEdge(this, Corners[7].BottomArc, Corners[3].BottomArc, true);
      VerticalEdges[3] = new StrightEdge(this, Corners[4].BottomArc, Corners[0].BottomArc, true);

      // The running index starts at the current list length and is passed by reference to each new
      // MapVertex.
      int mapsIndex = mapVertices.Count;
      LastBottom = new MapVertex(ref mapsIndex);
      LastBottom.Parent = VerticalEdges[0][0, 0].Parent;
      mapVertices.Add(LastBottom);

      LastTop = new MapVertex(ref mapsIndex);
      LastTop.Parent = VerticalEdges[0][1, 0].Parent;
      mapVertices.Add(LastTop);

      AddPQuad(VerticalEdges[0][1, outerJ], VerticalEdges[0][0, outerJ],
               VerticalEdges[1][0, innerJ], VerticalEdges[1][1, innerJ], true);
      AddPQuad(VerticalEdges[1][1, outerJ], VerticalEdges[1][0, outerJ],
               VerticalEdges[2][0, innerJ], VerticalEdges[2][1, innerJ], true);
      AddPQuad(VerticalEdges[2][1, outerJ], VerticalEdges[2][0, outerJ],
               VerticalEdges[3][0, innerJ], VerticalEdges[3][1, innerJ], true);
      // The fourth side face ends on the seam vertices instead of returning to VerticalEdges[0].
      // This gives it separate UVs at the wrap.
      AddPQuad(VerticalEdges[3][1, outerJ], VerticalEdges[3][0, outerJ],
               LastBottom, LastTop, true);

      // Corner k starts at k quarter turns and spans one quarter turn. The bottom corners are
      // mirrored at height 0 here, and OnChangeSize redoes the mirroring with the real Height.
      Corners[0].SetPositionParams(0, r90, FlipNormals);
      Corners[1].SetPositionParams(r90, r90, FlipNormals);
      Corners[2].SetPositionParams(r180, r90, FlipNormals);
      Corners[3].SetPositionParams(r270, r90, FlipNormals);

      Corners[4].SetParamsMirroredY(Corners[0], 0);
      Corners[5].SetParamsMirroredY(Corners[1], 0);
      Corners[6].SetParamsMirroredY(Corners[2], 0);
      Corners[7].SetParamsMirroredY(Corners[3], 0);

      // The arrays are sized once per topology. Normals are read from the parent vertices now, but
      // positions stay zero until OnChangeSize fills them.
      mVertices = new Vector3[mapVertices.Count];
      mNormals = new Vector3[mapVertices.Count];
      mUVs = new Vector2[mapVertices.Count];

      for (int i = 0; i < mapVertices.Count; i++)
      {
        mNormals[i] = mapVertices[i].Parent.Normal;
      }

      // Vertices are assigned before triangles because Unity checks triangle indices against the
      // current vertex count.
      m.Clear();
      m.vertices = mVertices;
      m.normals = mNormals;
      m.triangles = triangles.ToArray();
    }

    private void OnChangeSize()
    {
      clampedFilletRadius = FilletRadius;

      float width = Width / 2;
      float length = Length / 2;

      // The radius is capped at half the height, half the width and half the length. For example,
      // Width 1, Length 2, Height 0.6 and FilletRadius 0.5 give 0.3, so x = 0.2, z = 0.7 and y =
      // 0.3.
      clampedFilletRadius = Mathf.Clamp(clampedFilletRadius, 0, Height / 2);
      clampedFilletRadius = Mathf.Clamp(clampedFilletRadius, 0, width);
      clampedFilletRadius = Mathf.Clamp(clampedFilletRadius, 0, length);

      float x = width - clampedFilletRadius;
      float z = length - clampedFilletRadius;
      float y = Height - clampedFilletRadius;

      // top arcs
      Corners[0].SetRadiusAndPos(clampedFilletRadius, new Vector3(x, y, z), FlipNormals);
      Corners[1].SetRadiusAndPos(clampedFilletRadius, new Vector3(-x, y, z), FlipNormals);
      Corners[2].SetRadiusAndPos(clampedFilletRadius, new Vector3(-x, y, -z), FlipNormals);
      Corners[3].SetRadiusAndPos(clampedFilletRadius, new Vector3(x, y, -z), FlipNormals);

      Corners[4].SetParamsMirroredY(Corners[0], Height);
      Corners[5].SetParamsMirroredY(Corners[1], Height);
      Corners[6].SetParamsMirroredY(Corners[2], Height);
      Corners[7].SetParamsMirroredY(Corners[3], Height);

      for (int i = 0; i < mapVertices.Count; i++)
      {
        // Map vertices that share a parent get identical positions. Only their UVs can differ.
        mVertices[i] = mapVertices[i].Parent.Position;
      }
      m.vertices = mVertices;
      // Only the size is set here, so the bounds keep whatever centre ObjectBounds already has.
      ObjectBounds.size = new Vector3(Width, Height, Length);
      m.bounds = ObjectBounds;
      m.RecalculateTangents();
    }

    private void OnChangeUV()
    {
      // Each fillet arc takes up clampedFilletRadius times r90 in UV space. UVs holds the flat
      // spans of width, height and length, with one diameter removed from each.
      float fillet = clampedFilletRadius * r90;
      float diam = clampedFilletRadius * 2;
      // For example, Width 2, Height 1, Length 1 and radius 0.25 give UVs (1.5, 0.5, 0.5).
      Vector3 UVs = new Vector3(Width - diam, Height - diam, Length - diam);
      // The rows are a running sum from UVOffset.y: fillet, length, fillet, height, fillet,
      // length. Each named value marks where a band starts or ends.
      float filletX = UVOffset.y;
      float sizeX = filletX + fillet;
      float filletX2 = sizeX + UVs.z;
      float sizeX2 = filletX2 + fillet;
      float filletX3 = sizeX2 + UVs.y;
      float sizeX3 = filletX3 + fillet;
      float filletX4 = sizeX3 + UVs.z;

      // The columns are a running sum from UVOffset.x: fillet, length, fillet, width, fillet,
      // length, fillet, width. sizeX4 closes the last width span and becomes the seam column.
      float filletY = UVOffset.x;
      float sizeY = filletY + fillet;
      float filletY2 = sizeY + UVs.z;
      float sizeY2 = filletY2 + fillet;
      float filletY3 = sizeY2 + UVs.x;
      float sizeY3 = filletY3 + fillet;
      float filletY4 = sizeY3 + UVs.z;
      float sizeY4 = filletY4 + fillet;
      float sizeX4 = sizeY4 + UVs.x;

      // The top corners sit at columns filletY3 or sizeY2 and rows filletX4 or sizeX3. The bottom
      // corners below use negated angles to run the other way.
      Corners[0].SetMapParams(0, r90, new Vector2(filletY3, filletX4), fillet);
      Corners[1].SetMapParams(r90, r90, new Vector2(sizeY2, filletX4), fillet);
      Corners[2].SetMapParams(r180, r90, new Vector2(sizeY2, sizeX3), fillet);
      Corners[3].SetMapParams(r270, r90, new Vector2(filletY3, sizeX3), fillet);

      Corners[4].SetMapParams(0, -r90, new Vector2(filletY3, sizeX), fillet);
      Corners[5].SetMapParams(-r90, -r90, new Vector2(sizeY2, sizeX), fillet);
      Corners[6].SetMapParams(-r180, -r90, new Vector2(sizeY2, filletX2), fillet);
      Corners[7].SetMapParams(-r270, -r90, new Vector2(filletY3, filletX2), fillet);

      // vertical
      // with x, y inverted
      VerticalEdges[0].SetUVSizeSwapXY(new Vector2(filletY, sizeX2), new Vector2(fillet, UVs.y));
      VerticalEdges[1].SetUVSizeSwapXY(new Vector2(filletY2, sizeX2), new Vector2(fillet, UVs.y));
      VerticalEdges[2].SetUVSizeSwapXY(new Vector2(filletY3, sizeX2), new Vector2(fillet, UVs.y));
      VerticalEdges[3].SetUVSizeSwapXY(new Vector2(filletY4, sizeX2), new Vector2(fillet, UVs.y));


      // The seam vertices span rows sizeX2 to filletX3, which is exactly the flat height UVs.y.
      LastBottom.UV = new Vector2(sizeX4, sizeX2);
      LastTop.UV = new Vector2(sizeX4, filletX3);

      for (int i = 0; i < mapVertices.Count; i++)
      {
        // The layout is scaled by UVTile and shifted by UVOffset. Tangents are then recalculated
        // because they depend on the UVs.
        mUVs[i] = mapVertices[i].UV * UVTile + UVOffset;
      }
      m.uv = mUVs;
      m.RecalculateTangents();
    }

    /// <summary>
    /// Sets both footprint dimensions to the given value and leaves Height unchanged.
    /// </summary>
    public override void SetRadius(float radius)
    {
      Width = radius;
      Length = radius;
    }

    /// <summary>
    /// OnEnable runs during AddComponent and resets the cache, so the single Apply at the end
    /// builds the whole mesh with the randomised sizes.
    /// </summary>
    public static Cube Create(bool radomizeSize)
    {
      var obj = new GameObject("New Fillet Cube");
      var primitive = obj.AddComponent<Cube>();

      if (radomizeSize)
      {
        primitive.Width = Random.Range(0.3f, 2f);
        primitive.Length = Random.Range(0.3f, 2f);
        primitive.Height = Random.Range(0.3f, 2f);
        primitive.FilletRadius = Random.Range(0.05f, 1f);
      }

      obj.GetComponent<MeshRenderer>().material = primitive.GetRandomDefaultMaterial();

      primitive.Apply();

      return primitive;
    }
  }
}
