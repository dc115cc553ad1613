/*
 * A SharedProperty with a numeric range and a display format used by AsString.
 */
using UnityEngine;

public class SharedVariable : SharedProperty {
    public string Format;
    public float Minimum;
    public float Maximum;
    public bool Visible = true;

    public string AsString() {
        if (Format == null || Format == string.Empty)
            return Value;

        // A leading '|' makes Format a lookup table. "|0=Off|1=On" splits into "", "0=Off" and
        // "1=On", so Value "1" returns "On". No match returns "Unknown".
        if (Format[0] == '|') {
            // Comparison!
            string[] Ss = Format.Split(new char[] { '|' });
            for (int i = 1; i < Ss.Length; i++) {
                string[] Sub = Ss[i].Split(new char[] { '=' });
                if (Sub.Length > 1 && Value == Sub[0]) {
                    return Sub[1];
                }
            }
            return "Unknown";
        }

        string Result;
        try {
            // Numeric values are rounded to a whole number before formatting, so "3.7" with "{0}
            // V" gives "4 V". Non-numeric values are inserted as they are.
            float f = float.Parse(Value);
            Result = string.Format(Format, string.Format("{0:0}", f));
        }
        catch {
            Result = string.Format(Format, Value);
        }

        return Result;
    }
}
