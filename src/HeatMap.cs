using UnityEngine;
[System.Serializable]
public class HeatMapLayer
{
    public string Name; // layer name
    public Texture2D Tex; // heat map
    public float Value; // values from 0.0 to 1.0
}
/// <summary>
/// Blends per-vertex weights from each layer texture with the layer values and the ambient, then
/// writes the result into uv2 as a 0 to 1 coordinate into the temperature range.
/// </summary>
public class HeatMap : MonoBehaviour
{
    public HeatMapLayer[] Points;
    public float Ambient = 0.0f; // ambient temperature 
    public bool FixedRange = false;
    public bool AverageAmbient = false;
    public float Minimum;
    public float Maximum;
    public float ViewMinimum;
    public float ViewMaximum;
    public string Format = "{0} Deg C";
    private Mesh Msh;
    private  Vector2[] BackupValues;





    public string MinimumAsString() // just the numeric part, formatted to remove decimals
    {
        return string.Format(Format,string.Format("{0:0}", Minimum));
    }
    public string MaximumAsString() // just the numeric part, formatted to remove decimals
    {
        return string.Format(Format, string.Format("{0:0}", Maximum));
    }
    void OnEnable()
    {
       
       
       
    }
   

    void OnDisable()
    {
        // Restores the uv2 saved in Start; nothing is saved if the component is disabled before
        // Start runs.
        if (Msh != null)
            Msh.uv2 = BackupValues;

    }

    /// <summary>
    /// Weights for one vertex; the final slot belongs to the ambient.
    /// </summary>
    private class UVSet // class for a set of weighting values at any one vertex
    {
        public int Vertex;
        public float[] Layers;
        public void Normalise()
        {
            float Sum = 0.0f;
            for (int Loop = 0; Loop < Layers.Length; Loop++)
            {
                Sum += Layers[Loop];
            }
            // Any shortfall from 1 is added to the last slot, so 0.3 and 0.5 with a last slot of
            // 0.1 becomes 0.3, 0.5 and 0.2; an excess is scaled away below.
            if (Sum<1.0f)
            {
                Layers[Layers.Length - 1] += 1.0f - Sum;
                Sum = 1.0f;
            }
            if (Sum!=0.0f)
            {
                float Factor = 1.0f/Sum;
                for (int Loop = 0; Loop < Layers.Length; Loop++)
                {
                    Layers[Loop] *= Factor;
                }
            }
        }
    }
    private UVSet[] Vertexes; // class used to store weights for every vertex, correctly weighted to sum to 1.0f
	// Use this for initialization
	void Start () {

        MeshFilter Filter = GetComponent<MeshFilter>();
        Msh = Filter.mesh;
        Vertexes = new UVSet[Msh.vertexCount];
        BackupValues = new Vector2[Msh.vertexCount];
        int Vert;
        UVSet New;
        for (Vert=0; Vert<Msh.vertexCount; Vert++) // create our vertex data stores, store original uvs just in case
        {
            New = new UVSet();
           
            // One slot per layer plus an extra one for ambient.
            New.Layers = new float[Points.Length + 1];
            New.Vertex = Vert;
            Vertexes[Vert] = New;
            if (Msh.uv2 != null)
            {
                if (Msh.uv2.Length > 0)
                {
                    BackupValues[Vert] = Msh.uv2[Vert];
                }
            }
        }
        int Deep = -1;
        float Width, Height;
        Color Col;
        foreach (HeatMapLayer HML in Points) // for each layer, sample each vertex from the layer
        {
            Deep++;
            Width = HML.Tex.width;
            Height = HML.Tex.height;
            for (int Loop = 0; Loop < Msh.vertexCount; Loop++)
            {
                // Only the red channel of the layer texture is read as its weight at that vertex.
                Col = HML.Tex.GetPixel((int)(Width * Msh.uv[Loop].x), (int)(Height * Msh.uv[Loop].y));
                Vertexes[Loop].Layers[Deep] = Col.r;
            }
            
            
		} // this ensures that each vertex sums to 1.0f
        for (int Loop = 0; Loop < Msh.vertexCount; Loop++)
        {
            float Accu = 0.0f;
            for (int Layer = 0; Layer < Points.Length;Layer++)
            {
                Accu += Vertexes[Loop].Layers[Layer];
            }
            // Whatever the layers leave uncovered goes to ambient; a vertex above 1 gets corrected
            // in Normalise.
            if (Accu < 1.0f)
            {
                Vertexes[Loop].Layers[Points.Length] = 1.0f-Accu;
            }
            Vertexes[Loop].Normalise();
        }
	}
	



	// Update is called once per frame
	void Update () {

        
        MeshFilter Filter = GetComponent<MeshFilter>();
        Msh = Filter.mesh;
        float Accu = 0.0f;
        // Starting bounds are fixed values, so layer values outside -500 to 9999 are not tracked.
        Maximum = -500;
        Minimum = 9999;
       
        for (int Loop = 0; Loop < Points.Length; Loop++) // figure out current range and ambient
        {
            if (Points[Loop].Value < Minimum) Minimum = Points[Loop].Value;
            if (Points[Loop].Value > Maximum) Maximum = Points[Loop].Value;
            
            Accu += Points[Loop].Value;
        }
        if (AverageAmbient)
        {
            Ambient = Accu / Points.Length;
        }
      
        if (Ambient < Minimum) Minimum = Ambient;
        if (Ambient > Maximum) Maximum = Ambient;



        // From here Maximum holds the span, not the top value; MaximumAsString shows that span.
        Maximum -= Minimum;
        if (!FixedRange)
        {
            // With FixedRange on, the inspector's ViewMinimum and ViewMaximum are used instead,
            // ViewMaximum again being a span.
            ViewMaximum = Maximum; // if we allow the range to move, do so!
            ViewMinimum = Minimum;
        }
    

        Vector2[] OurValues = new Vector2[Vertexes.Length]; // where we store the new UV 
        for (int Loop = 0; Loop < Vertexes.Length; Loop++) // for each vertex weighted set, calculate value with weighting
        {
           
            
            Accu = 0.0f;
            for (int Layer = 0; Layer < Points.Length + 1; Layer++)
            {
                if (Vertexes[Loop] != null)
                {
                    if (Layer < Points.Length)
                    {
                        if (Vertexes[Loop].Layers[Layer] != 0.0f)
                        {
                            Accu += Vertexes[Loop].Layers[Layer] * Points[Layer].Value;
                        }
                    }
                    else
                    {
                        if (Vertexes[Loop].Layers[Layer] != 0.0f)
                        {
                            Accu += Vertexes[Loop].Layers[Layer] * Ambient;
                        }
                    }
                }
                // figure out mixing values, apply ambient on bonus layer
            }
            // Maps into the range and keeps clear of the texture edges; a span of zero, with all
            // values equal, maps to the bottom.
            OurValues[Loop] = new Vector2(Mathf.Clamp(ViewMaximum == 0 ? 0 : (Accu-ViewMinimum) / ViewMaximum,0.001f,0.999f), 0.0f);
           
        }
        Msh.uv2 = OurValues; // update model 
	}
}
