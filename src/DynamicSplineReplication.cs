/*
 * Lays copies of a source mesh end to end along a cubic Hermite spline through the RepPoint
 * transforms and writes the result into this object's MeshFilter. Init runs first: it pairs each
 * bottom-edge vertex of the source with a top-edge vertex (the welds), so that each copy can reuse
 * the previous copy's top vertices in place of its own bottom ones. Create then steps along the
 * spline, adding a DrawPoint each time the accumulated arc length passes one item length. It
 * transforms a full copy of the source to each draw point and stitches the triangles through
 * WeldLookup. If the last copy does not reach the end, a partial copy is added, clipped at a
 * height and re-triangulated. Fields such as SVertices, Tris, ItemLength, WeldLookup and DPs are
 * shared between these calls, so Create depends on Init having filled WeldLookup, and it calls
 * Init itself when the lookup is empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// With this attribute Start also runs in the editor outside play mode, so the mesh is built as
/// soon as the component loads.
/// </summary>
[ExecuteInEditMode]
public class DynamicSplineReplication : MonoBehaviour
{
    /// <summary>
    /// Used twice. As a distance tolerance it is multiplied by 0.0001, so the default 4 gives
    /// 0.0004 world units. AngledMatching also uses it as the number of decimal places passed to
    /// Math.Round, which accepts only 0 to 15.
    /// </summary>
    public int EdgeEnvelope = 4;

    Matrix4x4 Mat;
    /// <summary>
    /// Applied last to every copy, through MatBase. The default Euler(-90, 0, -180) maps the mesh's
    /// +Y onto +Z, the axis that LookRotation aims along the spline, so the source mesh's length
    /// along Y follows the curve.
    /// </summary>
    public Vector3 RotationOffset = new Vector3(-90, 0, -180);
    Mesh Base;
    public Mesh MeshToReplicate;
    /// <summary>
    /// When true, the source normals are copied vertex by vertex. When false, Create calls
    /// RecalculateNormals on the built mesh.
    /// </summary>
    public bool UseOriginalNormals;
    /// <summary>
    /// When true, welding compares only x and z positions, and normal direction is not checked.
    /// </summary>
    public bool IgnoreNormals;

    //Mesh Data
    public DynamicReplicationPoint[] RepPoint;
    /// <summary>
    /// The source mesh's height (bounds.size.y). This is the arc length each copy covers along the
    /// spline.
    /// </summary>
    float ItemLength;
    int[] Tris;
    Vector3[] SVertices;
    Vector2[] SUVs;
    Vector3[] SNormals;
    /// <summary>
    /// A step whose arc length would push the current copy past 1.1 item lengths is shortened
    /// before it is counted.
    /// </summary>
    float CorrectionThreshold = 1.1f;
    /// <summary>
    /// The z shift between the top and bottom edges, found by AngledMatching. It is used only when
    /// the straight weld search finds no pairs.
    /// </summary>
    float Offset;

    //Welding
    private List<Weld> Welds = new List<Weld>();
    /// <summary>
    /// When true, Create appends a clipped copy that covers the length left over after the last
    /// full copy.
    /// </summary>
    public bool GeneratePartials = true;
    /// <summary>
    /// Maps a source bottom-edge vertex index to the index of the top-edge vertex it welds to.
    /// Create uses it to point the next copy's bottom corners at the previous copy's top vertices.
    /// </summary>
    [HideInInspector()]
    public Dictionary<int, int> WeldLookup = new Dictionary<int, int>();
    /// <summary>
    /// Spline positions where full copies are placed, filled by Create and drawn as cubes by
    /// OnDrawGizmosSelected.
    /// </summary>
    private List<DrawPoint> DPs = new List<DrawPoint>();    //Draw Points

    /// <summary>
    /// Makes sure a MeshFilter and a MeshRenderer exist, then builds the welds and the mesh in that
    /// order.
    /// </summary>
    private void Start()
    {

        MeshFilter f = this.gameObject.GetComponent<MeshFilter>();
        if (f == null)
        {
            f = this.gameObject.AddComponent<MeshFilter>();
        }
        Mesh m = f.sharedMesh;

        MeshRenderer r = this.gameObject.GetComponent<MeshRenderer>();
        if (r == null)
        {
            r = this.gameObject.AddComponent<MeshRenderer>();
        }

        this.Init();
        this.Create();
    }

    private bool VectorMatch(Vector3 A, Vector3 B)
    {
        return true;
    }


    /// <summary>
    /// Caches the source mesh arrays and rebuilds Welds and WeldLookup from scratch. It searches
    /// for exact x/z matches first and falls back to AngledMatching only when none are found.
    /// </summary>
    private void Init()
    {
        SVertices = MeshToReplicate.vertices;
        SUVs = MeshToReplicate.uv;
        SNormals = MeshToReplicate.normals;
        Tris = MeshToReplicate.GetTriangles(0);

        bool found = false;
        bool m = false;

        Welds.Clear();
        WeldLookup.Clear();

        if (IgnoreNormals)
        {
            Debug.Log("Ignoring Normals In Calculation!");
        }

        // A and B form a thin band at each end of the mesh along Y. For a mesh with min.y 0 and
        // max.y 2 and EdgeEnvelope 4, the bottom edge is y <= 0.0004 and the top edge is y >=
        // 1.9996.
        Bounds Bnd = MeshToReplicate.bounds;

        int candidates = 0; //TEMP COUNT
        float A = Bnd.min.y + (EdgeEnvelope * 0.0001f);  //We use the value of EdgeEnvelope for offset
        float B = Bnd.max.y - (EdgeEnvelope * 0.0001f);

        for (int i = 0; i < SVertices.Length; i++)
        {
            if (SVertices[i].y <= A)    //We use the edge envelope value here.
            {
                
                candidates++;

                Vector3 LocA = new Vector3(SVertices[i].x, Bnd.max.y, SVertices[i].z);

                // Scans every vertex for a partner. Only vertices in the top band are considered,
                // and the first one that passes is kept.
                for (int j = 0; j < SVertices.Length; j++)
                {
                    if (i == j)
                    {
                        continue;
                    }
                    if (SVertices[j].y < B)    //We use the edge envelope value here.
                    {
                        continue;
                    }

                    // A pair matches when x and z each differ by no more than the tolerance, and,
                    // unless IgnoreNormals is set, the three normal components also lie within the
                    // same tolerance.
                    m = false;

                    //CLAMP X + Z
                    if (CloseEnough(SVertices[i].x, SVertices[i].z, SVertices[j].x, SVertices[j].z))
                    {
                        m = true;
                    }

                    if (!IgnoreNormals)
                    {
                        if (!CloseEnough(MeshToReplicate.normals[i].x, MeshToReplicate.normals[i].y, MeshToReplicate.normals[i].z,
                                         MeshToReplicate.normals[j].x, MeshToReplicate.normals[j].y, MeshToReplicate.normals[j].z))
                        {
                            m = false;
                        }
                    }

                    if (m)
                    {
                        found = true;
                        // Weld stores the bottom index as A and the top index as B. The break
                        // limits each bottom vertex to one partner.
                        Welds.Add(new Weld(i, j));
                        break;
                    }

                }
                if (!found)
                {
                    Debug.Log("No Weld Point Located For Point " + SVertices[i]);
                }

            }
            // This is set inside the vertex loop, so it stays unset when the source has no
            // vertices. Create sets it again in any case.
            ItemLength = Bnd.size.y;
        }

        // No straight pairs were found. This happens, for example, when the two ends are shifted
        // along z relative to each other.
        if (Welds.Count == 0)
        {
            AngledMatching();
        }


        for (int i = 0; i < Welds.Count; i++)
        {
            try
            {
                // Dictionary.Add throws on a key that is already present. The catch logs the clash
                // and keeps the first mapping.
                WeldLookup.Add(Welds[i].A, Welds[i].B);
            }
            catch
            {
                Debug.Log("WARNING: 2x Candidates Match One Weld Position");
            }

        }



        // An empty lookup means every copy keeps its own bottom vertices. Create will also call
        // Init again on every run.
        if (WeldLookup.Count == 0)
        {
            Debug.LogWarning("There are no welds present out of " + candidates + " candidates - mesh  '" + MeshToReplicate.name + "' may have the wrong orientation.");
        }
        else
        {
            Debug.Log(WeldLookup.Count + " Weld Points Detected");
        }

    }

    /// <summary>
    /// Weld fallback for a mesh whose two ends have the same z width but sit at different z
    /// positions. It measures the z range of each end band and matches vertices after removing the
    /// shift.
    /// </summary>
    void AngledMatching()
    {
        Debug.Log("Attempting Offset Match!");
        float MinLowS1 = 99999;
        float MaxLowS1 = -99999;
        float MinHighS1 = 99999;
        float MaxHighS1 = -99999;

        Bounds Bnd = MeshToReplicate.bounds;

        float A = Bnd.min.y + (EdgeEnvelope * 0.0001f);  //We use the value of EdgeEnvelope for offset
        float B = Bnd.max.y - (EdgeEnvelope * 0.0001f);


        // Finds the z range of the bottom band (strictly below A) and of the top band (strictly
        // above B). The ±99999 start values are replaced by the first vertex in each band.
        for (int i = 0; i < SVertices.Length; i++)
        {
            if (SVertices[i].y < A)    //We use the edge envelope value here.
            {
                if (SVertices[i].z > MaxLowS1)
                {
                    MaxLowS1 = SVertices[i].z;
                }
                if (SVertices[i].z < MinLowS1)
                {
                    MinLowS1 = SVertices[i].z;
                }
            }

            if (SVertices[i].y > B)    //We use the edge envelope value here.
            {
                if (SVertices[i].z > MaxHighS1)
                {
                    MaxHighS1 = SVertices[i].z;
                }
                if (SVertices[i].z < MinHighS1)
                {
                    MinHighS1 = SVertices[i].z;
                }
            }
        }


        Debug.Log("A Side: " + (MaxLowS1 - MinLowS1) + " / B Side: " + (MaxHighS1 - MinHighS1));
        Debug.Log("Min: " + MinLowS1 + " / " + MinHighS1);
        Debug.Log("Max: " + MaxLowS1 + " / " + MaxHighS1);

        // Widths are rounded to EdgeEnvelope decimal places. For example, a bottom z range of 0 to
        // 2 and a top range of 1 to 3 both give a width of 2, so Offset becomes 1.
        if (Math.Round(MaxLowS1 - MinLowS1,EdgeEnvelope) == Math.Round(MaxHighS1 - MinHighS1,EdgeEnvelope))
        {
            // The offset is the z shift between the two edges' lowest points. Top vertices are
            // compared at z-Offset.
            Offset = MinHighS1 - MinLowS1;
            Debug.Log("Weld Offset: " + Offset);

            for (int i = 0; i < SVertices.Length; i++)
            {
                if (SVertices[i].y <= A)    //We use the edge envelope value here.
                {

                    Vector3 LocA = new Vector3(SVertices[i].x, Bnd.max.y, SVertices[i].z);

                    for (int j = 0; j < SVertices.Length; j++)
                    {
                        // Same test as in Init, except that the top vertex's z is shifted back by
                        // Offset. With Offset 1, a bottom vertex at z 0.5 pairs with a top vertex
                        // at z 1.5.
                        bool m = false;


                        if (i == j)
                        {
                            continue;
                        }
                        if (SVertices[j].y < B)    //We use the edge envelope value here.
                        {
                            continue;
                        }


                        //CLAMP X + Z
                        if (CloseEnough(SVertices[i].x, SVertices[i].z, SVertices[j].x, SVertices[j].z-Offset))
                        {
                            m = true;
                        }

                        if (!IgnoreNormals)
                        {
                            if (!CloseEnough(MeshToReplicate.normals[i].x, MeshToReplicate.normals[i].y, MeshToReplicate.normals[i].z,
                                             MeshToReplicate.normals[j].x, MeshToReplicate.normals[j].y, MeshToReplicate.normals[j].z))
                            {
                                m = false;
                            }
                        }

                        if (m)
                        {

                            Welds.Add(new Weld(i, j));
                            break;
                        }
                    }
                }
                ItemLength = Bnd.size.y;
            }

        }
    }

    /// <summary>
    /// Only rebuilds the welds. The mesh is not regenerated until Create runs.
    /// </summary>
    public void Rebuild()
    {
        Init();
    }

    /// <summary>
    /// The test is inclusive on both ends. With EdgeEnvelope 4, 1.0 and 1.0004 match but 1.0 and
    /// 1.0005 do not.
    /// </summary>
    private bool CloseEnough(float X1, float Y1, float X2, float Y2)
    {
        float Decimal = (EdgeEnvelope * 0.0001f);

        if (X1 - Decimal <= X2 && X1 + Decimal >= X2)
        {
            if (Y1 - Decimal <= Y2 && Y1 + Decimal >= Y2)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Applies the same inclusive per-axis tolerance to three components. Init uses it to compare
    /// normal vectors.
    /// </summary>
    private bool CloseEnough(float X1, float Y1, float Z1, float X2, float Y2, float Z2)
    {
        float Decimal = (EdgeEnvelope * 0.0001f);

        if (X1 - Decimal <= X2 && X1 + Decimal >= X2)
        {
            if (Y1 - Decimal <= Y2 && Y1 + Decimal >= Y2)
            {
                if (Z1 - Decimal <= Z2 && Z1 + Decimal >= Z2)
                {
                    return true;
                }
            }
        }
        return false;

    }

    /// <summary>
    /// Rebuilds the whole output mesh. First it samples the spline into DrawPoints, then it emits a
    /// full transformed copy at each one, then an optional clipped partial copy, and finally it
    /// writes the vertices, sub-mesh triangles, normals and UVs into the filter's shared mesh.
    /// </summary>
    public void Create()
    {

        if (RepPoint == null)
        {
            Debug.LogWarning("No Points Specified");
            return;
        }

        if (RepPoint.Length < 2)
        {
            Debug.LogWarning("More Than One Point Required");
            return;
        }


        // An empty lookup also covers the case where Init has never run, and Init fills the
        // triangle cache as well.
        if (WeldLookup.Count == 0)
        {
            Init();
        }

        if (DPs == null)
            DPs = new List<DrawPoint>();

        DPs.Clear();

        MeshFilter f = this.gameObject.GetComponent<MeshFilter>();
        if (f == null)
        {
            f = this.gameObject.AddComponent<MeshFilter>();
        }
        Mesh m = f.sharedMesh;
        if (m == null)
        {
            m = new Mesh();
            m.name = name + " R-Mesh";
            f.sharedMesh = m;
        }

        // The output mesh is cleared before assignment at the end. Writing into the source mesh
        // itself would wipe the geometry being copied, so a fresh mesh is attached instead.
        if (m == MeshToReplicate)
        {
            //We will destroy the Mesh to Replicate, we need to create a new mesh and assign it.
            m = new Mesh();
            m.name = name + " R-Mesh";
            f.sharedMesh = m;
        }

        SVertices = MeshToReplicate.vertices;
        SUVs = MeshToReplicate.uv;
        SNormals = MeshToReplicate.normals;

        List<Vector3> verts = new List<Vector3>();
        List<Vector2> uvs = new List<Vector2>();
        List<int> tris = null;
        List<Vector3> Normals = new List<Vector3>();

        // One triangle list per source sub-mesh, so that the output keeps the source's sub-mesh
        // layout and material slots.
        SubMesh[] SM = new SubMesh[MeshToReplicate.subMeshCount];

        for (int i = 0; i < SM.Length; i++)
        {
            SM[i] = new SubMesh();
        }

        Debug.Log("Total Sub Meshes: " + MeshToReplicate.subMeshCount);

        tris = SM[0].Triangles;


        Vector3 Scale = new Vector3(1, 1, 1);

        //  Do Initial Setup
        if (RepPoint == null)
        {
            return;
        }
        if (RepPoint.Length == 0)
        {
            return;
        }

        int index = 0;
        DynamicReplicationPoint A = RepPoint[index];


        float HelperD = 0;
        float HelperE = 0;
        float HelperF = 0;
        float HelperG = 0;

        float TotalCut = 0; //The total length to split into specified CUTS
        float CutPos = 0;
        // TotalCut and CutPos are not reset between segments, so length left over at the end of
        // one segment counts toward the next copy.
        ItemLength = MeshToReplicate.bounds.size.y;

        Debug.Log("Item Total Length: " + this.ItemLength);

        for (int i = 1; i < RepPoint.Length; i++)
        {
            DynamicReplicationPoint Point1 = RepPoint[i - 1];
            DynamicReplicationPoint Point2 = RepPoint[i];

            float Len = 0;

            float h = 0;
            // The step is the smaller of 0.05 and 1/(segment length × ItemLength/2). For a 10-unit
            // segment and ItemLength 2, the second value is 0.1, so the step stays 0.05. For a
            // 40-unit segment it becomes 0.025.
            float hStep = 0.05f;

            float InitialIterationStep = (1f / (Point2.transform.position - Point1.transform.position).magnitude);
            InitialIterationStep = InitialIterationStep / (ItemLength / 2);

            if (InitialIterationStep < hStep)
            {
                hStep = InitialIterationStep;
            }


            // Arc length is approximated by summing the straight-line distances between successive
            // samples.
            Vector3 First = SplineSolver(Point1.transform, Point1.Strength, Point2.transform, Point2.Strength, 0);

            // The check comes before the step, so the final sample can land slightly past h = 1.
            while (h <= 1f)
            {
                h += hStep;

                Vector3 Second = SplineSolver(Point1.transform, Point1.Strength, Point2.transform, Point2.Strength, h);

                // If adding this step would take the current copy beyond CorrectionThreshold ×
                // ItemLength, h is pulled back by 0.01 and the distance is measured again.
                float diff = (Second - First).magnitude;

                //Crop
                if ((TotalCut + diff) - CutPos > ItemLength * CorrectionThreshold)
                {
                    h -= 0.01f;

                    Second = SplineSolver(Point1.transform, Point1.Strength, Point2.transform, Point2.Strength, h);

                    diff = (Second - First).magnitude;

                    if (diff + TotalCut - CutPos < ItemLength)
                    {
                    }
                }

                TotalCut += diff;
                // A copy is placed once the length since the previous cut exceeds ItemLength. With
                // ItemLength 2, a running total that reaches 2.03 past CutPos adds a DrawPoint at
                // the current h.
                if (TotalCut - CutPos > ItemLength)
                {
                    DrawPoint DP = new DrawPoint();
                    DP.A = Point1;
                    DP.B = Point2;
                    DP.Perc = h;
                    DPs.Add(DP);

                    CutPos = TotalCut;
                }


                // The next step measures from here.
                First = Second;

            }
        }

        Debug.Log("Total Draw Points: " + DPs.Count);



        //Calculate Offset Sequence
        Mat = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(RotationOffset), Scale);
        
        // Holds only the RotationOffset rotation. Every copy's matrix ends with this, so the mesh
        // is reoriented before it is placed.
        Matrix4x4 MatBase = Mat;

        Vector3 Dir1 = SplineSolver(RepPoint[0].transform, RepPoint[0].Strength, RepPoint[1].transform, RepPoint[1].Strength, 0);
        Vector3 Dir2 = SplineSolver(RepPoint[0].transform, RepPoint[0].Strength, RepPoint[1].transform, RepPoint[1].Strength, 0.05f);

        Vector3 DirDif = Dir2 - Dir1;
        DirDif.Normalize();


        //Constrain to direction
        Mat = Mat * Matrix4x4.TRS(Vector3.zero, Quaternion.LookRotation(DirDif, base.transform.up), Scale);



        bool skip = false;

        A.Parent = this;


        //Iterate Through Draw Points
        index = 0;
        // index counts copies. The first copy is not welded because there is no earlier copy to
        // attach to.
        foreach (DrawPoint DP in DPs)
        {
            // A second sample 0.05 further along the curve gives the forward direction for
            // LookRotation.
            Vector3 Loc1 = SplineSolver(DP.A.transform, DP.A.Strength, DP.B.transform, DP.B.Strength, DP.Perc);
            Vector3 Loc2 = SplineSolver(DP.A.transform, DP.A.Strength, DP.B.transform, DP.B.Strength, DP.Perc + 0.05f);


            // Built from right to left: MatBase reorients the mesh, then the copy is rotated to
            // face along the curve, scaled by the end point's localScale and moved to the point
            // relative to this object. The object's local rotation is applied last.
            Mat = Matrix4x4.TRS(Vector3.zero, base.transform.localRotation, Scale);
            Mat = Mat * Matrix4x4.TRS(Loc1 - base.transform.position, Quaternion.LookRotation(Loc2 - Loc1, base.transform.up), DP.B.transform.localScale);
            Mat = Mat * MatBase;


            // Each full copy appends exactly SVertices.Length vertices, so copy k starts at k ×
            // SVertices.Length.
            int start = verts.Count;    //Used when triangulating

            //Iterate through Source Mesh Verts
            for (int i = 0; i < SVertices.Length; i++)
            {
                // verts, Normals and (when the source has UVs) uvs grow together, one entry per
                // vertex, because the mesh arrays must line up by index.
                verts.Add(Mat.MultiplyPoint(SVertices[i]));
                if (SUVs != null)
                {
                    if (SUVs.Length > 0)
                    {
                        uvs.Add(SUVs[i]);
                    }
                }
                Normals.Add(SNormals[i]);
            }


            //Now prepare the triangles
            for (int s = 0; s < MeshToReplicate.subMeshCount; s++)
            {
                // Tris and tris are reassigned per sub-mesh, so each source sub-mesh feeds its own
                // output list.
                Tris = MeshToReplicate.GetTriangles(s);
                tris = SM[s].Triangles;

                //Iterate through Source Mesh Tris
                for (int i = 0; i < Tris.Length; i++)
                {
                    //add the initial tris BEFORE we add selection tris
                    int p = Tris[i] + start;    //Point Override -- This is the triangulation auto start number (start).

                    // Redirects a bottom-edge corner to the welded top vertex of the previous
                    // copy. With 100 source vertices and a second copy starting at 100, bottom
                    // vertex 3 welded to top vertex 57 becomes 100 − 100 + 57 = 57, which is the
                    // first copy's vertex 57.
                    if (WeldLookup.ContainsKey(Tris[i]) && index > 0)
                    {
                        p = start - SVertices.Length + WeldLookup[Tris[i]];
                    }

                    tris.Add(p);
                }
            }

            index++;
        }

        //Generate Partials
        DrawPoint Last = DPs.Count > 0 ? DPs[DPs.Count - 1] : null;
        // The partial copy is placed a little beyond the last draw point, with the parameter
        // clamped to 1. Loc2 at the segment end gives its facing.
        float PartialAddition = Last == null ? 0 : (((Last.B.transform.position - Last.A.transform.position).magnitude * (0.05f * (Last.A.Strength + Last.A.Strength))) / ItemLength);
        float PartialIndex = Last == null ? 0 : Last.Perc + PartialAddition;

        if (PartialIndex > 1)
        {
            PartialIndex = 1;
        }

        if (GeneratePartials == true && Last != null)
        {


            Vector3 Loc1 = SplineSolver(Last.A.transform, Last.A.Strength, Last.B.transform, Last.B.Strength, PartialIndex);
            Vector3 Loc2 = SplineSolver(Last.A.transform, Last.A.Strength, Last.B.transform, Last.B.Strength, 1);


            Quaternion Angle;
            // At parameter 1, Loc1 and Loc2 coincide and give no direction, so the facing is taken
            // from the last draw point to Loc1.
            if (PartialIndex == 1)
            {
                
                // Moving back by 0.05 keeps Temp from equalling Loc1, which would give
                // LookRotation a zero vector.
                if (Last.Perc == 1)
                {
                    Last.Perc -= 0.05f;
                }
                
                Vector3 Temp = SplineSolver(Last.A.transform, Last.A.Strength, Last.B.transform, Last.B.Strength, Last.Perc);
                Vector3 LocDir = Loc1 - Temp;
                Angle = Quaternion.LookRotation(LocDir, this.transform.up);
            }
            else
            {
                Angle = Quaternion.LookRotation(Loc2 - Loc1, base.transform.up);
            }
            
            

            Mat = Matrix4x4.TRS(Vector3.zero, base.transform.localRotation, Scale);
            Mat = Mat * Matrix4x4.TRS(Loc1 - base.transform.position, Angle, Last.B.transform.localScale);
            Mat = Mat * MatBase;
            
            
            DynamicReplicationPoint Point1 = null;
            
            
            Point1 = RepPoint[RepPoint.Length - 2];
            A = RepPoint[RepPoint.Length - 1];


            float CutDistance = DPs[DPs.Count - 1].Perc;
            // HelperE is the share of an item left after the last draw point, so the partial copy
            // keeps the vertices up to that height.
            HelperE = (TotalCut - CutPos) / ItemLength;
            // Converts the leftover length into a source-space Y cut. With ItemLength 2, a
            // leftover of 0.5 and min.y −1, CutHeight is −0.5, and only vertices at or below it
            // are kept.
            float CutHeight = (HelperE * ItemLength) + MeshToReplicate.bounds.min.y;

            Vector3 Cut1 = SplineSolver(Point1.transform, Point1.Strength, A.transform, A.Strength, CutDistance);

            CutDistance = CutDistance + 0.05f;

            if (CutDistance > 1)
            {
                CutDistance = 1;
            }
            Vector3 Cut2 = SplineSolver(Point1.transform, Point1.Strength, A.transform, A.Strength, CutDistance);

            // Start of the partial copy's vertices. offset − SVertices.Length is the first vertex
            // of the last full copy, which always exists here because Last is not null.
            int offset = verts.Count;

            // Maps each kept source vertex index to its index in verts. A source index that is
            // missing from the map lay above CutHeight.
            Dictionary<int, int> VertTranslator = new Dictionary<int, int>();
            //Iterate Through Source Mesh Verts

            for (int i = 0; i < SVertices.Length; i++)
            {
                // The partial copy uses the same matrix pipeline as the full copies, so its kept
                // vertices line up with the chain.
                if (SVertices[i].y <= CutHeight)
                {
                    verts.Add(Mat.MultiplyPoint(SVertices[i]));
                    if (SUVs != null)
                    {
                        if (SUVs.Length > 0)
                        {
                            uvs.Add(SUVs[i]);
                        }
                    }
                    Normals.Add(SNormals[i]);

                    // Each branch records the vertex just appended, so every kept source index
                    // maps to its own new slot.
                    if (WeldLookup.ContainsKey(i))
                    {
                        VertTranslator.Add(i, verts.Count - 1);
                    }
                    else
                    {
                        try
                        {
                            VertTranslator.Add(i, offset - SVertices.Length + WeldLookup[i]);  //WELD BASED ON PREVIOUS VERTS
                        }
                        catch
                        {
                            VertTranslator.Add(i, verts.Count - 1);
                        }
                    }

                }
            }

            //Now prepare the triangles
            for (int s = 0; s < MeshToReplicate.subMeshCount; s++)
            {
                Tris = MeshToReplicate.GetTriangles(s);
                tris = SM[s].Triangles;
                //Iterate through Source Mesh Tris
                for (int i = 0; i < Tris.Length; i = i + 3)
                {
                    // eCount is the number of triangle corners at or below the cut. Zero drops the
                    // triangle, three keeps it as is, and one or two clip it at CutHeight.
                    int eCount = 0;

                    //Count vertices that do not shift
                    for (int j = i; j < i + 3; j++)
                    {
                        if (VertTranslator.ContainsKey(Tris[j]))
                        {
                            eCount++;
                        }
                    }


                    //If all 3 dont pop, we can shift - Trust me, I tried shortcuting this.
                    if (eCount == 0)
                    {
                        continue;
                    }
                    else if (eCount == 3)
                    {
                        //add the initial tris BEFORE we shift any.
                        int p = VertTranslator[Tris[i + 0]];

                        // As with full copies, bottom-edge corners are redirected to the welded
                        // top vertex of the last full copy. For example, with three 100-vertex
                        // copies (offset 300), weld 3→57 gives 257.
                        if (WeldLookup.ContainsKey(Tris[i + 0]))
                        {
                            p = offset - SVertices.Length + WeldLookup[(Tris[i + 0])];
                        }

                        tris.Add(p);
                        p = VertTranslator[Tris[i + 1]];

                        if (WeldLookup.ContainsKey(Tris[i + 1]))
                        {
                            p = offset - SVertices.Length + WeldLookup[(Tris[i + 1])];
                        }

                        tris.Add(p);

                        p = VertTranslator[Tris[i + 2]];

                        if (WeldLookup.ContainsKey(Tris[i + 2]))
                        {
                            p = offset - SVertices.Length + WeldLookup[(Tris[i + 2])];
                        }
                        tris.Add(p);

                    }
                    else if (eCount == 1)
                    {
                        //We have 2x cut matches

                        //SHIFT BASED ON WHICH TRI SITS "UP HIGH"

                        int AI = Tris[i + 0];
                        int BI = Tris[i + 1];
                        int CI = Tris[i + 2];

                        // Only one corner is below the cut. The two edges leaving it are cut at
                        // CutHeight, so the kept triangle shrinks to the part below the cut.
                        bool AVal = false;
                        bool BVal = false;
                        bool CVal = false;

                        //if A
                        if (VertTranslator.ContainsKey(AI))
                        {
                            AVal = true;
                        }
                        if (VertTranslator.ContainsKey(BI))
                        {
                            BVal = true;
                        }
                        if (VertTranslator.ContainsKey(CI))
                        {
                            CVal = true;
                        }

                        if (AVal == true && BVal == false && CVal == false)
                        {
                            //A Is Choosen Tri
                            Vector3 NewLoc = this.TrimLine(SVertices[AI], SVertices[BI], CutHeight);
                            // The new corners replace the dropped ones in the same positions (B,
                            // C), so the triangle keeps its corner order. They take the UV and
                            // normal of the corner they replace.
                            Vector3 NewLoc2 = this.TrimLine(SVertices[AI], SVertices[CI], CutHeight);

                            AI = VertTranslator[AI];

                            // BI and CI are overwritten with output indices, so the shared
                            // tris.Add calls below use the new vertices.
                            verts.Add(Mat.MultiplyPoint(NewLoc));
                            if (SUVs.Length > 0)
                            {
                                uvs.Add(SUVs[BI]);
                            }
                            Normals.Add(SNormals[BI]);
                            BI = verts.Count - 1;

                            verts.Add(Mat.MultiplyPoint(NewLoc2));
                            if (SUVs.Length > 0)
                            {
                                uvs.Add(SUVs[CI]);
                            }
                            Normals.Add(SNormals[CI]);
                            CI = verts.Count - 1;
                        }

                        if (AVal == false)
                        {
                            if (BVal == true && CVal == false)
                            {
                                //B Is Choosen Tri
                                Vector3 NewLoc = this.TrimLine(SVertices[BI], SVertices[AI], CutHeight);
                                Vector3 NewLoc2 = this.TrimLine(SVertices[BI], SVertices[CI], CutHeight);

                                BI = VertTranslator[BI];

                                verts.Add(Mat.MultiplyPoint(NewLoc));
                                if (SUVs.Length > 0)
                                {
                                    uvs.Add(SUVs[AI]);
                                }
                                Normals.Add(SNormals[AI]);
                                AI = verts.Count - 1;

                                verts.Add(Mat.MultiplyPoint(NewLoc2));
                                if (SUVs.Length > 0)
                                {
                                    uvs.Add(SUVs[CI]);
                                }
                                Normals.Add(SNormals[CI]);
                                CI = verts.Count - 1;
                            }
                        }

                        if (AVal == false && BVal == false)
                        {
                            if (CVal == true)
                            {
                                //C Is Choosen Tri
                                Vector3 NewLoc = this.TrimLine(SVertices[CI], SVertices[AI], CutHeight);
                                Vector3 NewLoc2 = this.TrimLine(SVertices[CI], SVertices[BI], CutHeight);

                                CI = VertTranslator[CI];

                                verts.Add(Mat.MultiplyPoint(NewLoc));
                                if (SUVs.Length > 0)
                                {
                                    uvs.Add(SUVs[AI]);
                                }
                                Normals.Add(SNormals[AI]);
                                AI = verts.Count - 1;

                                verts.Add(Mat.MultiplyPoint(NewLoc2));
                                if (SUVs.Length > 0)
                                {
                                    uvs.Add(SUVs[BI]);
                                }
                                Normals.Add(SNormals[BI]);
                                BI = verts.Count - 1;
                            }
                        }


                        // Exactly one of the three branches applies, because eCount == 1 means
                        // exactly one flag is true.
                        tris.Add(AI);
                        tris.Add(BI);
                        tris.Add(CI);
                    }
                    else if (eCount == 2)
                    {
                        // Two corners are below the cut, so the part below is a four-sided shape.
                        // The two edges to the dropped corner are cut at CutHeight, and two
                        // triangles cover the shape.
                        int AI = Tris[i + 0];
                        int BI = Tris[i + 1];
                        int CI = Tris[i + 2];

                        bool AVal = false;
                        bool BVal = false;
                        bool CVal = false;

                        if (VertTranslator.ContainsKey(AI))
                        {
                            AVal = true;
                        }
                        if (VertTranslator.ContainsKey(BI))
                        {
                            BVal = true;
                        }
                        if (VertTranslator.ContainsKey(CI))
                        {
                            CVal = true;
                        }

                        if (AVal == true)
                        {

                            //Missing B and C
                            if (BVal == true && CVal == false)
                            {
                                //REPLACE CV AND BV / INSERT NEW TRI

                                Vector3 NewLoc = this.TrimLine(SVertices[AI], SVertices[CI], CutHeight);
                                // A and B are kept and C is dropped. CI1 lies on edge A–C and CI2
                                // on edge B–C, and both take C's UV and normal.
                                Vector3 NewLoc2 = this.TrimLine(SVertices[BI], SVertices[CI], CutHeight);

                                AI = VertTranslator[AI];
                                BI = VertTranslator[BI];

                                verts.Add(Mat.MultiplyPoint(NewLoc));
                                if (SUVs.Length > 0)
                                {
                                    uvs.Add(SUVs[CI]);
                                }
                                Normals.Add(SNormals[CI]);
                                int CI1 = verts.Count - 1;

                                verts.Add(Mat.MultiplyPoint(NewLoc2));

                                if (SUVs.Length > 0)
                                {
                                    uvs.Add(SUVs[CI]);
                                }
                                Normals.Add(SNormals[CI]);
                                int CI2 = verts.Count - 1;


                                // The two triangles share edge B–CI1, which splits the quad A, B,
                                // CI2, CI1.
                                tris.Add(CI1);
                                tris.Add(CI2);
                                tris.Add(BI);
                                tris.Add(AI);
                                tris.Add(BI);
                                tris.Add(CI1);
                            }
                        }

                        if (AVal == false)
                        {
                            //Missing A and C
                            if (BVal == true)
                            {
                                if (CVal == true)
                                {
                                    // B and C are kept and A is dropped. AI1 lies on B–A and AI2
                                    // on C–A, and the quad is split along B–AI2.
                                    Vector3 NewLoc = this.TrimLine(SVertices[BI], SVertices[AI], CutHeight);
                                    Vector3 NewLoc2 = this.TrimLine(SVertices[CI], SVertices[AI], CutHeight);

                                    BI = VertTranslator[BI];
                                    CI = VertTranslator[CI];

                                    verts.Add(Mat.MultiplyPoint(NewLoc));

                                    if (SUVs.Length > 0)
                                    {
                                        uvs.Add(SUVs[AI]);
                                    }
                                    Normals.Add(SNormals[AI]);
                                    int AI1 = verts.Count - 1;

                                    verts.Add(Mat.MultiplyPoint(NewLoc2));

                                    if (SUVs.Length > 0)
                                    {
                                        uvs.Add(SUVs[AI]);
                                    }
                                    Normals.Add(SNormals[AI]);
                                    int AI2 = verts.Count - 1;

                                    tris.Add(BI);
                                    tris.Add(AI2);
                                    tris.Add(AI1);
                                    tris.Add(AI2);
                                    tris.Add(BI);
                                    tris.Add(CI);
                                }
                            }
                        }

                        //Missing A and B
                        if (AVal == true && BVal == false)
                        {

                            if (CVal == true)
                            {
                                //REPLACE AV AND BV / INSERT NEW TRI

                                Vector3 NewLoc = this.TrimLine(SVertices[AI], SVertices[BI], CutHeight);
                                // A and C are kept and B is dropped. BI1 lies on A–B and BI2 on
                                // C–B, and the quad is split along C–BI1.
                                Vector3 NewLoc2 = this.TrimLine(SVertices[CI], SVertices[BI], CutHeight);

                                AI = VertTranslator[AI];
                                CI = VertTranslator[CI];

                                verts.Add(Mat.MultiplyPoint(NewLoc));

                                if (SUVs.Length > 0)
                                {
                                    uvs.Add(SUVs[BI]);
                                }
                                Normals.Add(SNormals[BI]);
                                int BI1 = verts.Count - 1;

                                verts.Add(Mat.MultiplyPoint(NewLoc2));

                                if (SUVs.Length > 0)
                                {
                                    uvs.Add(SUVs[BI]);
                                }
                                Normals.Add(SNormals[BI]);
                                int BI2 = verts.Count - 1;

                                tris.Add(BI1);
                                tris.Add(BI2);
                                tris.Add(CI);
                                tris.Add(AI);
                                tris.Add(BI1);
                                tris.Add(CI);
                            }

                        }

                    }

                }
            }
        }

        //CLEAR MESH BEFORE ASSIGNMENT
        m.Clear();
        // m.Clear runs first so that stale triangles never refer past the new vertex count. The
        // vertices are set before SetTriangles because Unity checks indices against the vertex
        // array.
        m.vertices = verts.ToArray();
        // SM was sized from MeshToReplicate.subMeshCount, so both counts agree.
        m.subMeshCount = SM.Length;
        for (int i = 0; i < MeshToReplicate.subMeshCount; i++)
        {
            m.SetTriangles(SM[i].Triangles.ToArray(), i);
        }

        

        // Normals holds one entry per vertex in verts, including the clipped vertices.
        if (UseOriginalNormals)
        {
            m.normals = Normals.ToArray();
        }
        else
        {
            m.RecalculateNormals();
        }

        if (SUVs != null)
        {
            // UVs and tangent work are applied only when the source has more than one UV entry.
            // The uvs list was filled in step with verts.
            if (SUVs.Length > 1)
            {
                m.uv = uvs.ToArray();
                RecalculateTangents(ref m);
            }
        }

        // Bounds are recomputed from the new vertices so that culling matches the built geometry.
        m.RecalculateBounds();
        m.Optimize();
    }



    /// <summary>
    /// Cubic Hermite interpolation between the two transforms' positions. The tangent at each end
    /// is that transform's local +X axis scaled by its strength. At s = 0 the result is A's
    /// position and at s = 1 it is B's. At s = 0.5 the weights are 0.5, 0.5, 0.125 and −0.125.
    /// </summary>
    Vector3 SplineSolver(Transform A, float AS, Transform B, float BS, float s)
    {
        float h1 = 2 * (s * s * s) - 3 * (s * s) + 1;          // calculate basis function for position1
        float h2 = -(2 * (s * s * s)) + 3 * (s * s);             // calculate basis function for position2
        float h3 = (s * s * s) - 2 * (s * s) + s;           // calculate basis function for tangent1
        float h4 = (s * s * s) - (s * s);                  // calculate basis function for tangent2

        Vector3 Loc1 = A.position;
        Vector3 Loc2 = B.position;

        // A TRS matrix with zero translation and unit scale only rotates, so MultiplyPoint here
        // returns the rotated +X axis.
        Matrix4x4 m = Matrix4x4.TRS(new Vector3(0, 0, 0), A.rotation, new Vector3(1, 1, 1));
        Vector3 Dir1 = m.MultiplyPoint(new Vector3(1, 0, 0)) * AS;

        m = Matrix4x4.TRS(new Vector3(0, 0, 0), B.rotation, new Vector3(1, 1, 1));
        Vector3 Dir2 = m.MultiplyPoint(new Vector3(1, 0, 0)) * BS;

        Vector3 Point = h1 * Loc1 + h2 * Loc2 + h3 * Dir1 + h4 * Dir2;

        return Point;
    }

    /// <summary>
    /// Editor visual for the selected object. It draws the spline in blue with 21 samples per pair
    /// of points, each point's tangent in yellow, a magenta cube at each DrawPoint from the last
    /// Create, and a green sphere at this object.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;


        if (RepPoint == null)
        {
            return;
        }
        if (RepPoint.Length < 2)
        {
            return;
        }

        Vector3 ALast = RepPoint[0].transform.position;

        Transform Aprev = RepPoint[0].transform;

        float Astrength = RepPoint[0].Strength;

        foreach (DynamicReplicationPoint A in RepPoint)
        {
            // The blue polyline continues from ALast, which carries over between pairs so that the
            // curve is drawn as one connected line.
            int iterationCount = 20;

            for (int h = 0; h <= iterationCount; h++)
            {
                float hm = h / (float)iterationCount;
                float h1 = 2 * (hm * hm * hm) - 3 * (hm * hm) + 1;          // calculate basis function for position1
                float h2 = -(2 * (hm * hm * hm)) + 3 * (hm * hm);             // calculate basis function for position2
                float h3 = (hm * hm * hm) - 2 * (hm * hm) + hm;           // calculate basis function for tangent1
                float h4 = (hm * hm * hm) - (hm * hm);                  // calculate basis function for tangent2

                Vector3 p1 = Aprev.transform.position;
                Vector3 p2 = A.transform.position;

                Vector3 Output1 = Aprev.transform.position;
                Vector3 Output2 = A.transform.position;

                Matrix4x4 m = Matrix4x4.TRS(new Vector3(0, 0, 0), Aprev.transform.rotation, new Vector3(1, 1, 1));
                Output1 = m.MultiplyPoint(new Vector3(1, 0, 0)) * Astrength;

                m = Matrix4x4.TRS(new Vector3(0, 0, 0), A.transform.rotation, new Vector3(1, 1, 1));
                Output2 = m.MultiplyPoint(new Vector3(1, 0, 0)) * A.Strength;

                Gizmos.color = Color.yellow;

                Gizmos.DrawLine(p1, p1 + Output1);
                Gizmos.DrawLine(p2, p2 + Output2);

                Vector3 Point = h1 * p1 + h2 * p2 + h3 * Output1 + h4 * Output2;      //the result Hermite

                Gizmos.color = Color.blue;
                Gizmos.DrawLine(ALast, Point);


                ALast = Point;
            }

            Aprev = A.transform;
            Astrength = A.Strength;
        }

        Gizmos.color = Color.magenta;
        foreach (DrawPoint DP in DPs)
        {
            Vector3 Loc = SplineSolver(DP.A.transform, DP.A.Strength, DP.B.transform, DP.B.Strength, DP.Perc);

            Gizmos.DrawCube(Loc, new Vector3(0.1f, 0.1f, 0.1f));
        }

        Gizmos.color = Color.green;
        Gizmos.DrawSphere(base.transform.position, 0.2f);
    }

    /// <summary>
    /// Finds where the segment from A to B crosses the plane y = Cut by linear interpolation. For
    /// A(0,0,0), B(2,4,2) and Cut 1: d = 4, f = g = 0.5 and Dis = 1, giving (0.5, 1, 0.5). In
    /// Create one end is at or below Cut and the other is above it, so d is never zero there.
    /// </summary>
    Vector3 TrimLine(Vector3 A, Vector3 B, float Cut)
    {
        float d = (B.y - A.y);
        float f = ((B.x - A.x) / d);
        float g = ((B.z - A.z) / d);

        float Dis = Cut - A.y;
        return new Vector3((A.x + f * Dis), Cut, (A.z + g * Dis));
    }

    //Recalculate Tangents
    public static void RecalculateTangents(ref Mesh mesh)
    {
        // Reads the combined triangle list across all sub-meshes, together with the UVs and
        // vertices already assigned to the mesh.
        int[] triangles = mesh.triangles;
        Vector3[] vertices = mesh.vertices;
        Vector2[] uv = mesh.uv;
        Vector3[] normals = mesh.normals;
        int triangleCount = triangles.Length;
        int vertexCount = vertices.Length;

        Vector3[] tan1 = new Vector3[vertexCount];
        Vector3[] tan2 = new Vector3[vertexCount];

        Vector4[] tangents = new Vector4[vertexCount];

        for (long a = 0; a < triangleCount; a += 3)
        {
            long i1 = triangles[a + 0];
            long i2 = triangles[a + 1];
            long i3 = triangles[a + 2];

            Vector3 v1 = vertices[i1];
            Vector3 v2 = vertices[i2];
            Vector3 v3 = vertices[i3];

            Vector2 w1 = uv[i1];
            Vector2 w2 = uv[i2];
            Vector2 w3 = uv[i3];

            float x1 = v2.x - v1.x;
            float x2 = v3.x - v1.x;
            float y1 = v2.y - v1.y;
            float y2 = v3.y - v1.y;
            float z1 = v2.z - v1.z;
            float z2 = v3.z - v1.z;

            float s1 = w2.x - w1.x;
            float s2 = w3.x - w1.x;
            float t1 = w2.y - w1.y;
            float t2 = w3.y - w1.y;

            // div is the UV-space area term. For UVs (0,0), (1,0), (0,1) it is 1, so sdir is v2 −
            // v1 and tdir is v3 − v1. A degenerate UV triangle gives r = 0, so it adds nothing.
            float div = s1 * t2 - s2 * t1;
            float r = div != 0.0f ? 1.0f / div : 0.0f;

            Vector3 sdir = new Vector3((t2 * x1 - t1 * x2) * r, (t2 * y1 - t1 * y2) * r, (t2 * z1 - t1 * z2) * r);
            Vector3 tdir = new Vector3((s1 * x2 - s2 * x1) * r, (s1 * y2 - s2 * y1) * r, (s1 * z2 - s2 * z1) * r);

            // Each triangle's U and V directions are summed into all three of its corners, so a
            // vertex shared by several triangles collects their sum.
            tan1[i1] += sdir;
            tan1[i2] += sdir;
            tan1[i3] += sdir;

            tan2[i1] += tdir;
            tan2[i2] += tdir;
            tan2[i3] += tdir;
        }
    }

    /// <summary>
    /// One weld pair: A is the bottom-edge vertex index and B is the top-edge vertex index it is
    /// joined to.
    /// </summary>
    private class Weld
    {
        public int A;
        public int B;

        public Weld(int a, int b)
        {
            this.A = a;
            this.B = b;
        }
    }

    /// <summary>
    /// Output triangle indices for one source sub-mesh, appended in groups of three.
    /// </summary>
    private class SubMesh
    {
        public List<int> Triangles = new List<int>();
    }

    /// <summary>
    /// A full copy's placement, given as a spline segment (A to B) and its Hermite parameter Perc,
    /// which is normally from 0 to 1.
    /// </summary>
    private class DrawPoint
    {
        public DynamicReplicationPoint A;
        public DynamicReplicationPoint B;
        public float Perc;
    }

}
