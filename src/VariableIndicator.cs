/*
 * Shows a shared variable as a title, a value text and a bar scaled on y. Start resolves "<Source
 * name>.<Name>", using the parent when no Source is set, and draws once. After that,
 * PropertyUpdated redraws on each change.
 */
using UnityEngine;

public class VariableIndicator : MonoBehaviour, ISharedPropertyUser {
    public string Name;
    public GameObject Bar;
    public TextMesh Title;
    public TextMesh Value;
    public string ForceFormat = string.Empty;
    public GameObject Source;

    private SharedProperty Prop;
    private SharedVariable Var;
    private Vector3 InitialScale;

	// Use this for initialization
	void Start () {
        if (Source == null) Source = transform.parent.gameObject;
        Prop = InteractionSystem.Depend(this.gameObject, this, Source.name + "." + Name);
        // A direct cast, so the resolved property must be a SharedVariable.
        Var = (SharedVariable)Prop;
        if (Bar != null)
        {
            InitialScale = Bar.transform.localScale;
        }
        PropertyUpdated();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void PropertyUpdated()
    {
        if (Title != null)
        {
            Title.text = Name;
        }
        if (Value != null)
        {
            if (ForceFormat != string.Empty)
            {
                float f;
                // If the value does not parse, the text is left unchanged. Otherwise the number is
                // rounded with no decimals, so 42.7 with "{0} %" shows "43 %".
                if (float.TryParse(Var.Value, out f))
                    Value.text = string.Format(ForceFormat,string.Format("{0:0}", f));
            }
            else
            {
                Value.text=Var.AsString();
            }
        }
        if (Bar!=null)
        {
            // If parsing fails, the bar keeps its previous scale.
            try{
            float Current = float.Parse(Var.Value);
            // For example, a minimum of 0, a maximum of 200 and a value of 50 give 0.25, so the
            // bar is a quarter of its starting height.
            float Proportion = (Current - Var.Minimum) / (Var.Maximum - Var.Minimum);
            if (Proportion < 0.0f) Proportion = 0.0f;
            if (Proportion > 1.0f) Proportion = 1.0f;
            Bar.transform.localScale = new Vector3(InitialScale.x, Proportion * InitialScale.y, InitialScale.z);
            }
            catch 
            {
            }
        }
    }
}
