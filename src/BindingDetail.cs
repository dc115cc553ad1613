/*
 * Pushes text values into one named public field or property of a Unity component, converting the
 * text to that member's type. On its first call SetValue finds the member by reflection, caches
 * its FieldInfo or PropertyInfo and records the member's starting text in ErrorValue; later calls
 * reuse the cache. When no member matches, the owning behaviour is disabled and the available
 * names are logged.
 */
using System;
using System.Reflection;
using UnityEngine;

[Serializable]
public class BindingDetail
{

	public MonoBehaviour Parent;
	
	public Component Target;
	public string Property;
	public string ErrorValue = string.Empty;
	
	
	public FieldInfo TargetField;
	public PropertyInfo TargetProperty;
	
	/// <summary>
	/// Converts text for string, float, int, short and bool targets, and passes the text unchanged
	/// for any other type. Float and int fall back to zero on bad text, while any other failure,
	/// such as a malformed short, yields an empty string.
	/// </summary>
	public static System.Object GetCompatibleObject(Type T, string S)
	{
		try {
		if (T == typeof(string))
			return S;
		
		else if (T == typeof(float))
		{
				try {
					return float.Parse(S);
				}
				catch {
					return 0f;
				}

		}
		else if (T == typeof(int))
		{
				try {
					return int.Parse(S);
				}
				catch {
					return 0;
				}
		}
		else if (T == typeof(short))
		{
			return short.Parse(S);
		}
		else if (T == typeof(bool))
		{
			bool NewObject=false;
			// Only "yes", "on", "1" and "true" are true, in any letter case; all other text is false.
			S=S.ToLower();
			if (S=="yes" ||S== "on" || S=="1" || S=="true")
				NewObject=true;
			return NewObject;
		}
		else
		return S;
		}
		catch {
			return string.Empty;
		}
	}	
	
	public void SetValue(string S)
	{
	
		// Both caches empty means the member has not been resolved yet; a failed lookup leaves
		// them empty, so every later call searches again.
		if (TargetField == null && TargetProperty == null)
		{
				Type T = Target.GetType();
				
				// Find Property
				FieldInfo[] Fields = T.GetFields();
			
				bool Found=false;
				
				foreach (FieldInfo fi in Fields){
				if (fi.Name == Property) {
					Found=true;
						TargetField = fi;
						// Only the first value seen is kept: a field holding 5 records "5" before
						// the new text is written.
						if (ErrorValue==string.Empty) {
							ErrorValue = fi.GetValue(Target).ToString();
							
						}
						fi.SetValue(Target, GetCompatibleObject(fi.FieldType, S));
					break;
				}}


	
				PropertyInfo[] Properties = T.GetProperties();
				foreach (PropertyInfo Prop in Properties)
				{
					if (Prop.Name == Property) {
							Found=true;
						TargetProperty = Prop;
						if (ErrorValue==string.Empty) {
							ErrorValue =Prop.GetValue(Target,null).ToString();
						}
						// Apply Binding
						Prop.SetValue(Target, GetCompatibleObject(Prop.PropertyType, S), null);
						break;
						}
					}
				
				if (Found == false) {
					
					// Disable Binding

					
					Parent.enabled = false;
					
					// Builds the candidate list one name per line, fields first, then properties.
					string G=string.Empty;
					
					foreach (FieldInfo fi in Fields){
						if (G!=string.Empty)
							G+="\n";
						G+=fi.Name;
					}
					
					foreach (PropertyInfo Prop in Properties) {
						if (G!=string.Empty)
							G+="\n";
						G+=Prop.Name;
					}
					
					Debug.Log("Unable To Find Matching Property - Binding Disabled On "+Parent.gameObject.name);
					Debug.Log("Candidates Are: "+G);
				}
		}
		else if (TargetProperty != null)
		{
				TargetProperty.SetValue(Target, GetCompatibleObject(TargetProperty.PropertyType, S), null);
		}
		else
		{
			TargetField.SetValue(Target, GetCompatibleObject(TargetField.FieldType, S));
		}
	}
}
